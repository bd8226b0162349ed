// Stand-in for the game's servers (HTTP backend and match server): the HTTP backend (user.php, push.php, ballon/settings.php).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace StandInServer
{
    public partial class GameServer
    {
        class Device
        {
            public string Id, Name = "", Avatar = "", Facebook = "0", Google = "", Country = "US", Lang = "", Token = "";
            public int Level = 1;
            public int? Coin;
            public DateTime LastDay; // the day of its last user.php request; default: none yet
        }

        // The ad settings that WebSettings reads: strings, and interstitialDailyLimit as a number.
        static readonly Dictionary<string, object> adSettings = new Dictionary<string, object>
        {
            ["admobPubId"] = "stand-in-admob-publisher", ["admobInterAd"] = "stand-in-admob-interstitial",
            ["admobBannerAd"] = "stand-in-admob-banner", ["chartboostAppid"] = "stand-in-chartboost-app",
            ["chartboostSecret"] = "stand-in-chartboost-signature", ["flurryKey"] = "stand-in-flurry-key",
            ["interstitialPrimary"] = "admob", ["interstitialSecondary"] = "chartboost", ["interstitialDailyLimit"] = 5,
        };

        readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
        int lastId = 1000;
        HttpListener http;

        int NextId()
        {
            while (devices.Values.Any(d => d.Id == S(lastId + 1))) lastId++;
            return ++lastId;
        }

        // The device's record, made on first sight with a new player id (or the id it already holds, if free).
        Device DeviceOf(string device, string id)
        {
            Device d;
            if (devices.TryGetValue(device, out d)) return d;
            if (string.IsNullOrEmpty(id) || devices.Values.Any(o => o.Id == id)) id = S(NextId());
            devices[device] = d = new Device { Id = id };
            return d;
        }

        void StartHttp()
        {
            http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
            http.Start();
            Thread listen = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext c;
                    try { c = http.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(c));
                }
            });
            listen.IsBackground = true;
            listen.Start();
        }

        void StopHttp()
        {
            http.Close();
        }

        void Serve(HttpListenerContext c)
        {
            try
            {
                string path = c.Request.Url.AbsolutePath, method = c.Request.HttpMethod, text;
                NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd());
                int status = 200;
                lock (gate)
                {
                    if (method == "POST" && path == "/user.php") text = User(form);
                    else if (method == "POST" && path == "/push.php") text = Push(form);
                    else if (method == "GET" && path == "/ballon/settings.php") text = JsonSerializer.Serialize(adSettings);
                    else
                    {
                        status = 404;
                        text = "Not Found";
                    }
                }
                byte[] body = Encoding.UTF8.GetBytes(text);
                c.Response.StatusCode = status;
                c.Response.ContentType = "text/plain; charset=utf-8";
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
            catch (Exception) { }
        }

        // user_info|update_info|settings; '|' inside a text is escaped so the client's split keeps three parts.
        static string Join(params Dictionary<string, object>[] parts)
        {
            return string.Join("|", parts.Select(p => JsonSerializer.Serialize(p).Replace("|", "\\u007C")));
        }

        string User(NameValueCollection f)
        {
            string device = f["device_id"] ?? "", cmd = f["cmd"];
            Dictionary<string, object> none = new Dictionary<string, object>();
            if (device == "" || f["secure_code"] != Md5("YOUR_SECURE_SALT" + device))
                return Join(new Dictionary<string, object> { ["error"] = "secure_code does not match" }, none, none);
            if (cmd == "reset") devices.Remove(device);
            else if (cmd != "info") return Join(new Dictionary<string, object> { ["error"] = "unknown cmd" }, none, none);
            Device d = DeviceOf(device, null);
            bool free = d.LastDay == default(DateTime), daily = d.LastDay != DateTime.Today;
            d.LastDay = DateTime.Today;
            d.Name = f["name"] ?? d.Name;
            d.Avatar = f["avatar_url"] ?? d.Avatar;
            d.Level = Int(f["level"], d.Level);
            if (f["coin"] != null) d.Coin = Int(f["coin"]);
            d.Lang = f["lang"] ?? d.Lang;
            d.Country = d.Lang.StartsWith("Turk", StringComparison.OrdinalIgnoreCase) || d.Lang.ToLowerInvariant() == "tr" ? "TR" : "US";
            d.Google = f["google_id"] ?? d.Google;
            // No Facebook here: a posted token stands for its account, whose id is made from the token.
            string token = f["fb_token"];
            d.Facebook = token == null ? "0" : (100000000000000UL + BitConverter.ToUInt64(MD5.HashData(Encoding.UTF8.GetBytes(token)), 0) % 900000000000000UL).ToString();
            bool update = Int(f["version"], Version) < Version;
            foreach (Player p in players.Where(o => o.Logged && o.DeviceId == device)) Profile(p);
            return Join(
                new Dictionary<string, object>
                {
                    ["playerId"] = d.Id, ["facebook_id"] = d.Facebook, ["name"] = d.Name, ["avatar_url"] = d.Avatar,
                    ["country"] = d.Country, ["daily"] = daily ? "1" : "0", ["free"] = free ? "1" : "0",
                },
                new Dictionary<string, object>
                {
                    ["update"] = update ? "true" : "false",
                    ["message"] = update ? "Version " + Version + " is out: update the game to go on playing online." : "",
                },
                new Dictionary<string, object> { ["admob_show_frequency"] = "3", ["firstPushTime"] = "86400", ["secondPushTime"] = "604800" });
        }

        string Push(NameValueCollection f)
        {
            string device = f["device_id"] ?? "";
            if (device == "" || string.IsNullOrEmpty(f["token"])) return "{\"error\":\"device_id and token are needed\"}";
            DeviceOf(device, null).Token = f["token"];
            return "{\"result\":\"ok\"}";
        }
    }
}
