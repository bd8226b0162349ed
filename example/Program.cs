// The console host: loads the Menu scene, runs 60 frames a second and carries out typed commands between frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Lines read by the console thread wait here until the frame loop takes them. Only one line is
    /// taken per frame, so commands never run in the middle of a frame.
    /// </summary>
    static readonly ConcurrentQueue<string> input = new ConcurrentQueue<string>();
    /// <summary>
    /// Set by the reader thread once the console reaches end of input. The main loop quits on it
    /// only after the queue is empty.
    /// </summary>
    static volatile bool inputEnded;
    /// <summary>
    /// The number of frames still to run before the next command is read. The "wait" command sets
    /// it, so "wait 0.5" gives 30 frames.
    /// </summary>
    static int hold;

    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene("Menu");
        // Reading blocks on ReadLine, so it runs on its own thread and frames keep stepping while
        // no input arrives.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) input.Enqueue(line);
            inputEnded = true;
        });
        // As a background thread it doesn't keep the process alive after Main returns.
        reader.IsBackground = true;
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; !Engine.quitRequested; frame++)
        {
            // While a wait is counting down, no command is read, but Engine.Step below still runs
            // every frame.
            if (hold > 0) hold--;
            else
            {
                // The flag is read before the queue is tried. If it was already true, every line
                // was queued before it was set, so an empty queue then means the input is really
                // done. Reading it after TryDequeue could quit with a last line still unread.
                bool ended = inputEnded;
                string line;
                // A command that returns false, such as "quit", ends the loop at once, before this
                // frame's Step.
                if (input.TryDequeue(out line)) { if (!Run(line)) break; }
                else if (ended) break;
            }
            Engine.Step();
            // Frame n should end at n*1000/60 ms. For frame 60 that is 1000 ms; with the clock at
            // 990 it sleeps 10. A frame that ends late gives no sleep, so later frames run back to
            // back until the clock is matched again.
            long ahead = frame * 1000 / 60 - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
    }

    // Carries out one command line; false ends the host.
    public static bool Run(string line)
    {
        List<string> a = Split(line);
        // Blank lines and lines whose first word begins with "#" do nothing and don't end the
        // host.
        if (a.Count == 0 || a[0].StartsWith("#")) return true;
        try
        {
            switch (a[0])
            {
                case "quit": return false;
                // Seconds become frames, rounded: "wait 1.25" gives 75 frames of hold.
                case "wait": hold = (int)Math.Round(Num(a[1]) * 60); break;
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
                case "tap": Engine.Tap(Obj(a[1])); break;
                case "send": Send(Obj(a[1]), a[2], a.GetRange(3, a.Count - 3)); break;
                // The first object gets OnTriggerEnter with the second object's Collider. Part
                // throws if the second object has none.
                case "trigger": if (Meet(a)) Obj(a[1]).SendMessage("OnTriggerEnter", Part<Collider>(Obj(a[2]))); break;
                case "collide":
                    // The collision's velocity points along Vector3.forward, scaled by the third
                    // argument.
                    if (Meet(a)) Obj(a[1]).SendMessage("OnCollisionEnter", new Collision(Obj(a[2]), Vector3.forward * Num(a[3])));
                    break;
                case "tilt": Engine.acceleration = new Vector3(Num(a[1]), Num(a[2]), Num(a[3])); break;
                case "notification": EtceteraAndroid.TapNotification(int.Parse(a[1], CultureInfo.InvariantCulture)); break;
                // The words after the object name are joined by single blanks, so a value with
                // spaces works even without quotes.
                case "select": Part<UIPopupList>(Obj(a[1])).value = string.Join(" ", a.GetRange(2, a.Count - 2)); break;
                case "pause":
                case "resume": Pause(a[0] == "pause"); break;
                case "show": Show(Obj(a[1]).transform, 0); break;
                default: Engine.Log("error: unknown command: " + line); break;
            }
        }
        catch (TargetInvocationException e)
        {
            // This is raised when a script method called by reflection in Send throws. The log
            // shows the script's own exception instead of the wrapper.
            Exception x = e.InnerException;
            // This takes the first stack frame outside the System namespace, which skips the
            // reflection frames. If every frame is in System, nothing is found and an empty place
            // is logged.
            string at = Array.Find(x.StackTrace.Split('\n'), f => !f.Trim().StartsWith("at System."));
            Engine.Log(x.GetType().Name + ": " + x.Message + " " + (at ?? "").Trim());
        }
        catch (Exception e)
        {
            // An index past the end of the word list throws ArgumentOutOfRangeException, as "tap"
            // with no name does, and it is reported as a missing argument.
            Engine.Log("error: " + line + ": " + (e is ArgumentOutOfRangeException ? "missing argument" : e.Message));
        }
        return true;
    }

    // Words split on blanks; "double quotes" keep a name with blanks together.
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder w = new StringBuilder();
        bool quoted = false, any = false;
        // The trailing blank flushes the last word. "any" lets a pair of empty quotes yield an
        // empty word. tap "Play Button" gives ["tap", "Play Button"], and a"b c"d gives the single
        // word `ab cd`.
        foreach (char c in line.Trim() + " ")
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(w.ToString()); w.Clear(); any = false; }
            else { w.Append(c); any = true; }
        }
        return words;
    }

    static GameObject Obj(string path)
    {
        GameObject g = Engine.Find(path);
        if (g == null) throw new Exception("no object " + path);
        return g;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any system locale.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // As in Unity, a switched-off collider meets nothing: no trigger or collision reaches either object.
    static bool Meet(List<string> a)
    {
        // An object without a collider counts as switched on.
        Collider x = Obj(a[1]).GetComponent<Collider>(), y = Obj(a[2]).GetComponent<Collider>();
        return (x == null || x.enabled) && (y == null || y.enabled);
    }

    static T Part<T>(GameObject g) where T : Component
    {
        T c = g.GetComponent<T>();
        if (c == null) throw new Exception(g.name + " has no " + typeof(T).Name);
        return c;
    }

    // Calls the method on every script of the object that has it, as a UI button's message does.
    static void Send(GameObject g, string method, List<string> args)
    {
        bool found = false;
        // Every script on the object is tried. Each script's types are searched from the most
        // derived class up to MonoBehaviour, each level only for the methods it declares, so a
        // subclass's method is found first. The break makes each script run at most one matching
        // method. Matches go by name and parameter count only.
        foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                    x => x.Name == method && x.GetParameters().Length == args.Count);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) values[i] = Arg(ps[i].ParameterType, args[i]);
                // Found is set before Invoke, so a method that throws is reported through its
                // exception, not as "no method".
                found = true;
                object r = m.Invoke(mb, values);
                // A returned IEnumerator is started as a coroutine. Otherwise its body would never
                // run.
                if (r is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)r);
                break;
            }
        if (!found) throw new Exception("no method " + method + " with " + args.Count + " arguments on " + g.name);
    }

    static object Arg(Type t, string s)
    {
        if (t == typeof(string)) return s;
        if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
        // bool.Parse takes "true" or "false" in any letter case.
        if (t == typeof(bool)) return bool.Parse(s);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // A parameter typed GameObject or Object receives the object at that path, and a missing
        // one throws as in Obj.
        if (t == typeof(GameObject) || t == typeof(UnityEngine.Object)) return Obj(s);
        throw new Exception("cannot pass " + t.Name);
    }

    static void Pause(bool paused)
    {
        List<MonoBehaviour> all = new List<MonoBehaviour>();
        // Only active roots are searched. All scripts are gathered before any call, so the set of
        // receivers is fixed before handlers run.
        foreach (GameObject root in Engine.Roots())
            if (root != null && root.activeInHierarchy) all.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
        foreach (MonoBehaviour mb in all)
        {
            // Only a method taking exactly one bool matches. Scripts without one are skipped.
            MethodInfo m = mb.GetType().GetMethod("OnApplicationPause", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(bool) }, null);
            if (m == null) continue;
            // A throwing handler is logged, and the remaining scripts still receive the call.
            try { m.Invoke(mb, new object[] { paused }); }
            catch (TargetInvocationException e) { Engine.Log(e.InnerException.ToString()); }
        }
    }

    // The object and its children, indented: name, active or not, texts, sprites, fills, textures, sounds playing.
    static void Show(Transform t, int depth)
    {
        // Two spaces of indent per level of depth.
        StringBuilder s = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        if (!t.gameObject.activeSelf) s.Append(" (inactive)");
        UILabel label = t.GetComponent<UILabel>();
        if (label != null) s.Append(" label \"").Append(label.text).Append('"');
        TextMesh mesh = t.GetComponent<TextMesh>();
        if (mesh != null) s.Append(" text \"").Append(mesh.text).Append('"');
        GUIText gui = t.GetComponent<GUIText>();
        if (gui != null) s.Append(" text \"").Append(gui.text).Append('"');
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null)
        {
            if (!string.IsNullOrEmpty(sprite.spriteName)) s.Append(" sprite \"").Append(sprite.spriteName).Append('"');
            // Fill is shown only when not full, with two decimals, such as " fill 0.25".
            if (sprite.fillAmount != 1f) s.Append(" fill ").Append(sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        UITexture tex = t.GetComponent<UITexture>();
        if (tex != null && tex.mainTexture != null) s.Append(" texture \"").Append(tex.mainTexture.name).Append('"');
        Animation anim = t.GetComponent<Animation>();
        if (anim != null && anim.playing != null) s.Append(" playing \"").Append(anim.playing).Append('"');
        AudioSource sound = t.GetComponent<AudioSource>();
        if (sound != null && sound.isPlaying) s.Append(" sound \"").Append(sound.clip.name).Append("\" volume ").Append(sound.volume.ToString("0.00", CultureInfo.InvariantCulture));
        UISlider slider = t.GetComponent<UISlider>();
        if (slider != null) s.Append(" value ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        Engine.Log(s.ToString());
        // Depth first, with children in their transform order.
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
    }
}
