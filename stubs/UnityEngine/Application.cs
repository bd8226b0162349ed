// Stand-in for Unity's engine: Application, Screen, SystemInfo, PlayerPrefs (a JSON file) and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel = -1;
        public static string loadedLevelName = "";
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform the player is
        /// actually running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentCulture;
                while (!c.IsNeutralCulture && c.Parent != c && c.Parent != CultureInfo.InvariantCulture) c = c.Parent;
                if (c.Name == "") return SystemLanguage.English;
                string n = c.EnglishName.Split(' ')[0];
                SystemLanguage l;
                return Enum.TryParse(n, out l) ? l : SystemLanguage.Unknown;
            }
        }

        // $GAME_DATA when set, else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("GAME_DATA");
                return string.IsNullOrEmpty(d) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".football-game") : d;
            }
        }

        // The switch happens at the end of the frame.
        public static void LoadLevel(string name) { Engine.pendingLoad = name; }
        public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index) ?? "#" + index); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            AsyncOperation op = new AsyncOperation();
            Engine.loads.Add(op);
            return op;
        }

        /// <summary>
        /// Only writes a log line in this stub, unlike Unity, which hands the URL to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("open url: " + url); }
        public static void Quit() { Engine.quitRequested = true; }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal bool isDoneFlag;
        public bool isDone { get { return isDoneFlag; } internal set { isDoneFlag = value; } }
        /// <summary>
        /// Progress here is only 0 or 1, unlike Unity, which also reports values in between while a
        /// load is underway.
        /// </summary>
        public float progress { get { return isDoneFlag ? 1 : 0; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 720 by 1280 in this stub, unlike Unity, which gives the
        /// real screen or window size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class SystemInfo
    {
        // Made once and kept in persistentDataPath, so two data folders are two devices.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string dir = Application.persistentDataPath, file = Path.Combine(dir, "device_id");
                if (File.Exists(file)) { string id = File.ReadAllText(file).Trim(); if (id.Length > 0) return id; }
                Directory.CreateDirectory(dir);
                string made = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, made);
                return made;
            }
        }
    }

    // Kept as JSON in persistentDataPath/PlayerPrefs.json, written on every change; each value keeps its type.
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;
        static string loadedFrom;

        static Dictionary<string, string[]> Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (prefs == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = new Dictionary<string, string[]>();
                    try { if (File.Exists(file)) prefs = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? prefs; }
                    catch (Exception e) { Engine.Log("Error: PlayerPrefs file unreadable: " + e.Message); }
                }
                return prefs;
            }
        }

        static void Write()
        {
            Dictionary<string, string[]> p = Prefs;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            string tmp = loadedFrom + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(p));
            File.Move(tmp, loadedFrom, true);
        }

        static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Write(); }
        static string Get(string key, string type) { string[] v; return Prefs.TryGetValue(key, out v) && v.Length == 2 && v[0] == type ? v[1] : null; }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Write(); }
        public static void DeleteAll() { Prefs.Clear(); Write(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> made = new Dictionary<string, Object>();

        // The registered asset; else Resources/<path>.csv or .txt beside the program as a TextAsset; else a blank texture.
        public static Object Load(string path)
        {
            Object o;
            if (Engine.resources.TryGetValue(path, out o) && Object.Alive(o)) return o;
            if (made.TryGetValue(path, out o)) return o;
            foreach (string ext in new[] { ".csv", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) { o = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) }; break; }
            }
            // A path with no registered asset and no text file gives a blank texture named after
            // the path, unlike Unity, where Resources.Load returns null for a missing asset.
            if (o == null) o = new Texture2D { name = path };
            made[path] = o;
            return o;
        }
    }
}
