// Stand-in for the game's servers (HTTP backend and match server): the match server, newline-separated JSON over TCP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace StandInServer
{
    public class Room
    {
        public string Name, Mode;
        public int Coins, Time, Places, Stadium, Goalkeeper;
        public int[] Prize, Xp;
    }

    public partial class GameServer
    {
        // Timings in seconds.
        public double PairDelay = 3, PingInterval = 5, PauseAfter = 10, ReadyTimeout = 15, InviteTimeout = 15, BotScoreInterval = 6;
        public Room[] Rooms =
        {
            new Room { Name = "amateur", Mode = "Skill", Coins = 100, Prize = new[] { 200, 0 }, Xp = new[] { 100, 25 }, Time = 60, Places = 100, Stadium = 0 },
            new Room { Name = "semipro", Mode = "Target", Coins = 500, Prize = new[] { 1000, 0 }, Xp = new[] { 200, 50 }, Time = 60, Places = 100, Stadium = 1 },
            new Room { Name = "professional", Mode = "Dribbling", Coins = 1000, Prize = new[] { 2000, 0 }, Xp = new[] { 300, 75 }, Time = 90, Places = 100, Stadium = 2, Goalkeeper = 1 },
            new Room { Name = "champions", Mode = "Skill", Coins = 2500, Prize = new[] { 5000, 0 }, Xp = new[] { 400, 100 }, Time = 90, Places = 100, Stadium = 3, Goalkeeper = 1 },
            new Room { Name = "superstars", Mode = "Target", Coins = 5000, Prize = new[] { 10000, 0 }, Xp = new[] { 500, 125 }, Time = 120, Places = 100, Stadium = 3, Goalkeeper = 1 },
        };
        public readonly int HttpPort, TcpPort, Version;

        static readonly string[][] botNames =
        {
            new[] { "Emre", "TR" }, new[] { "Lucas", "BR" }, new[] { "Jack", "GB" }, new[] { "Marco", "IT" },
            new[] { "Hans", "DE" }, new[] { "Pablo", "ES" }, new[] { "Mike", "US" }, new[] { "Pierre", "FR" },
        };

        class Player
        {
            public TcpClient Tcp;
            public StreamWriter Out;
            public string DeviceId = "", Id, Name, Facebook = "0", Country = "US", Avatar = "";
            public int Version, Skin, Jersey, Crampon, Ball, Level = 1, Score, Queue = -1;
            public bool Logged, Ready, EscapeAsked, Paused;
            public Match Match;
            public DateTime QueuedAt, LastPong, NextPing, NextScore;
        }

        class Match
        {
            public string Id;
            public int Room;
            public Player[] P;
            public DateTime InfoAt, StartAt;
            public bool Started;
        }

        class Invite
        {
            public Player From, To;
            public int Room;
            public DateTime At;
        }

        readonly object gate = new object();
        readonly List<Player> players = new List<Player>();
        readonly List<Match> matches = new List<Match>();
        readonly List<Invite> invites = new List<Invite>();
        readonly Random random = new Random();
        TcpListener tcp;
        Timer timer;
        bool running;
        int matchCount;

        public GameServer(int httpPort = 8080, int tcpPort = 54321, int version = 11)
        {
            HttpPort = httpPort;
            TcpPort = tcpPort;
            Version = version;
        }

        public void Start()
        {
            running = true;
            StartHttp();
            tcp = new TcpListener(IPAddress.Loopback, TcpPort);
            tcp.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Start();
            timer = new Timer(_ => { lock (gate) if (running) Tick(); }, null, 50, 50);
        }

        // Sends server_closed to every client, then closes everything.
        public void Stop()
        {
            lock (gate)
            {
                if (!running) return;
                running = false;
                timer.Dispose();
                foreach (Player p in players)
                {
                    Send(p, "server_closed");
                    p.Tcp.Close();
                }
                players.Clear();
                tcp.Stop();
                StopHttp();
            }
        }

        // What a line typed on standard input does: a message to every client.
        public void Broadcast(string text)
        {
            lock (gate)
                foreach (Player p in players) Send(p, "message", "message", text);
        }

        void Accept()
        {
            while (running)
            {
                TcpClient client;
                try { client = tcp.AcceptTcpClient(); }
                catch (Exception) { return; }
                Player p = new Player { Tcp = client, Out = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) };
                lock (gate)
                {
                    if (!running) { client.Close(); return; }
                    p.LastPong = DateTime.UtcNow;
                    p.NextPing = p.LastPong.AddSeconds(PingInterval);
                    players.Add(p);
                }
                Thread read = new Thread(() => Read(p));
                read.IsBackground = true;
                read.Start();
            }
        }

        void Read(Player p)
        {
            try
            {
                StreamReader reader = new StreamReader(p.Tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Dictionary<string, string> m = Parse(line);
                    if (m != null)
                        lock (gate) if (running && players.Contains(p)) Handle(p, m);
                }
            }
            catch (Exception) { }
            lock (gate) Drop(p);
        }

        static Dictionary<string, string> Parse(string line)
        {
            try
            {
                using JsonDocument doc = JsonDocument.Parse(line);
                if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
                Dictionary<string, string> m = new Dictionary<string, string>();
                foreach (JsonProperty e in doc.RootElement.EnumerateObject())
                    m[e.Name] = e.Value.ValueKind == JsonValueKind.String ? e.Value.GetString() : e.Value.GetRawText();
                return m;
            }
            catch (JsonException) { return null; }
        }

        static string Get(Dictionary<string, string> m, string key)
        {
            string v;
            return m.TryGetValue(key, out v) && v != null ? v : "";
        }

        static int Int(string text, int otherwise = 0)
        {
            double d;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : otherwise;
        }

        static string S(int n) { return n.ToString(CultureInfo.InvariantCulture); }

        static string Md5(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        void Send(Player p, string type, params object[] pairs)
        {
            if (p.Out == null) return;
            Dictionary<string, object> d = new Dictionary<string, object> { ["t"] = type };
            for (int i = 0; i + 1 < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1];
            try
            {
                p.Out.Write(JsonSerializer.Serialize(d) + "\n");
                p.Out.Flush();
            }
            catch (Exception) { }
        }

        void Handle(Player p, Dictionary<string, string> m)
        {
            string t = Get(m, "t");
            if (t == "pong") { Pong(p); return; }
            if (t == "login") { Login(p, m); return; }
            if (!p.Logged) { Send(p, "error", "message", "Not logged in"); return; }
            switch (t)
            {
                case "rooms": Send(p, "rooms", "list", RoomList()); break;
                case "friends": Send(p, "friends", "list", Friends(p)); break;
                case "info_changed": Profile(p); break;
                case "enter_room": EnterRoom(p, m); break;
                case "ready": Ready(p); break;
                case "score": Score(p, m); break;
                case "escape": Escape(p, false); break;
                case "exit": Escape(p, true); break;
                case "create_invitation": CreateInvitation(p, m); break;
                case "accept_invitation": AcceptInvitation(p); break;
                case "reject_invitation": RejectInvitation(p, Get(m, "owner_id")); break;
                case "cancel_invitation": CancelInvitation(p); break;
            }
        }

        void Login(Player p, Dictionary<string, string> m)
        {
            string device = Get(m, "device_id");
            if (device == "" || Get(m, "hash") != Md5(device + "HASH_SALT_PLACEHOLDER"))
            {
                Send(p, "error", "message", "Login failed: the hash does not match the device.");
                return;
            }
            if (Int(Get(m, "version")) < Version) { Send(p, "update"); return; }
            Player old = players.FirstOrDefault(o => o != p && o.Logged && o.DeviceId == device);
            if (old != null) Drop(old);
            p.DeviceId = device;
            p.Id = DeviceOf(device, Get(m, "id")).Id;
            p.Version = Int(Get(m, "version"));
            Outfit(p, m);
            Profile(p);
            p.Logged = true;
            Send(p, "logged", "rooms", RoomList());
        }

        // Name, level, photo and ids as the device last told user.php.
        void Profile(Player p)
        {
            Device d = DeviceOf(p.DeviceId, p.Id);
            p.Name = d.Name != "" ? d.Name : "Player " + d.Id;
            p.Level = Math.Max(1, d.Level);
            p.Facebook = d.Facebook;
            p.Country = d.Country;
            p.Avatar = d.Avatar;
        }

        void Outfit(Player p, Dictionary<string, string> m)
        {
            p.Skin = Int(Get(m, "skin"), p.Skin);
            p.Jersey = Int(Get(m, "jersey"), p.Jersey);
            p.Crampon = Int(Get(m, "crampon"), p.Crampon);
            p.Ball = Int(Get(m, "ball"), p.Ball);
        }

        int CountIn(int room)
        {
            return players.Count(p => p.Queue == room) + matches.Where(g => g.Room == room).Sum(g => g.P.Length);
        }

        List<object> RoomList()
        {
            List<object> list = new List<object>();
            for (int i = 0; i < Rooms.Length; i++)
                list.Add(new Dictionary<string, object>
                {
                    ["coins"] = S(Rooms[i].Coins), ["prize"] = Rooms[i].Prize.Select(S).ToArray(),
                    ["games"] = S(CountIn(i)), ["time"] = S(Rooms[i].Time),
                });
            return list;
        }

        bool Busy(Player p)
        {
            return p.Match != null || p.Queue >= 0 || invites.Any(i => i.From == p || i.To == p);
        }

        List<object> Friends(Player me)
        {
            List<object> list = new List<object>();
            foreach (Player p in players.Where(o => o != me && o.Logged))
            {
                Device d = DeviceOf(p.DeviceId, p.Id);
                list.Add(new Dictionary<string, object>
                {
                    ["device_id"] = p.DeviceId, ["state"] = p.Match != null || p.Queue >= 0 ? "2" : "1",
                    ["rank"] = S(p.Level), ["name"] = p.Name, ["coins"] = S(d.Coin ?? 0), ["skin"] = S(p.Skin),
                    ["facebook_id"] = p.Facebook,
                });
            }
            return list;
        }

        bool LessCoin(Player p, int room)
        {
            int? coins = DeviceOf(p.DeviceId, p.Id).Coin;
            return coins.HasValue && coins.Value < Rooms[room].Coins;
        }

        void EnterRoom(Player p, Dictionary<string, string> m)
        {
            int room = Int(Get(m, "room_id"), -1);
            if (p.Match != null) return;
            if (room < 0 || room >= Rooms.Length) { Send(p, "error", "message", "There is no such room."); return; }
            p.Queue = -1;
            Outfit(p, m);
            if (LessCoin(p, room)) { Send(p, "less_coin"); return; }
            if (CountIn(room) >= Rooms[room].Places) { Send(p, "room_full"); return; }
            Player other = players.Where(o => o.Queue == room && o != p).OrderBy(o => o.QueuedAt).FirstOrDefault();
            if (other != null)
            {
                StartMatch(room, other, p);
                return;
            }
            p.Queue = room;
            p.QueuedAt = DateTime.UtcNow;
            Send(p, "wait_game");
        }

        Player Bot(Player rival)
        {
            string[] who = botNames[random.Next(botNames.Length)];
            return new Player
            {
                Id = S(NextId()), Name = who[0], Country = who[1], Version = Version, Skin = random.Next(20), Jersey = random.Next(20),
                Crampon = random.Next(7), Ball = random.Next(27), Level = Math.Max(1, rival.Level + random.Next(-1, 2)), Ready = true,
            };
        }

        void StartMatch(int room, Player a, Player b)
        {
            Match g = new Match { Id = S(++matchCount), Room = room, P = new[] { a, b }, InfoAt = DateTime.UtcNow };
            foreach (Player p in g.P)
            {
                p.Queue = -1;
                p.Match = g;
                p.Score = 0;
                p.Ready = p.Out == null;
                p.EscapeAsked = p.Paused = false;
            }
            matches.Add(g);
            foreach (Player p in g.P) Send(p, "game_info", "info", Info(g));
        }

        Dictionary<string, object> Info(Match g)
        {
            Room r = Rooms[g.Room];
            List<object> list = new List<object>();
            for (int i = 0; i < g.P.Length; i++)
            {
                Player p = g.P[i];
                list.Add(new Dictionary<string, object>
                {
                    ["id"] = p.Id, ["name"] = p.Name, ["facebook_id"] = p.Facebook, ["country"] = p.Country,
                    ["version"] = S(p.Version), ["skin"] = S(p.Skin), ["jersey"] = S(p.Jersey), ["crampon"] = S(p.Crampon),
                    ["ball"] = S(p.Ball), ["level"] = S(p.Level), ["energy"] = "0", ["score"] = S(p.Score),
                    ["state"] = p.Ready ? "1" : "0", ["position"] = S(i), ["avatar_url"] = p.Avatar,
                });
            }
            return new Dictionary<string, object>
            {
                ["id"] = g.Id, ["players"] = list, ["room"] = S(g.Room), ["mode"] = r.Mode, ["time"] = S(r.Time),
                ["coins"] = S(r.Coins), ["prize"] = r.Prize.Select(S).ToArray(), ["xp"] = r.Xp.Select(S).ToArray(),
                ["stadium"] = S(r.Stadium), ["goalkeeper"] = S(r.Goalkeeper), ["opponent"] = S(g.P.Length), ["roomName"] = r.Name,
            };
        }

        void Ready(Player p)
        {
            Match g = p.Match;
            if (g == null || g.Started) return;
            p.Ready = true;
            if (!g.P.All(o => o.Ready)) return;
            g.Started = true;
            g.StartAt = DateTime.UtcNow;
            foreach (Player o in g.P)
            {
                o.NextScore = g.StartAt.AddSeconds(BotScoreInterval * (0.5 + random.NextDouble()));
                Send(o, "game_start");
            }
        }

        void Score(Player p, Dictionary<string, string> m)
        {
            if (p.Match == null || !p.Match.Started) return;
            int point = Int(Get(m, "point"));
            p.Score = Int(Get(m, "score"), p.Score + point);
            ScoreOut(p, Get(m, "bonus"), point, Get(m, "energy"), Get(m, "energy_counter"));
        }

        void ScoreOut(Player p, string bonus, int point, string energy, string counter)
        {
            foreach (Player o in p.Match.P)
                Send(o, "game_score", "players", Info(p.Match)["players"], "playerId", p.Id, "bonus", bonus == "" ? "None" : bonus,
                     "point", S(point), "energy", energy == "" ? "0" : energy, "energy_counter", counter == "" ? "0" : counter);
        }

        // escape: leaves the queue; in a match the first one asks (is_escape), the next one leaves. exit leaves at once.
        void Escape(Player p, bool exit)
        {
            if (p.Queue >= 0) { p.Queue = -1; return; }
            if (p.Match == null) return;
            if (!exit && !p.EscapeAsked)
            {
                p.EscapeAsked = true;
                Send(p, "is_escape");
                return;
            }
            Leave(p);
        }

        void Leave(Player p)
        {
            Match g = p.Match;
            foreach (Player o in g.P.Where(o => o != p))
            {
                Send(o, "user_escaped");
                Send(o, "game_over", "info", Info(g));
            }
            Close(g);
        }

        void Close(Match g)
        {
            matches.Remove(g);
            foreach (Player p in g.P)
            {
                p.Match = null;
                p.Ready = p.Paused = p.EscapeAsked = false;
            }
        }

        void Pong(Player p)
        {
            p.LastPong = DateTime.UtcNow;
            if (!p.Paused) return;
            p.Paused = false;
            if (p.Match != null)
                foreach (Player o in p.Match.P.Where(o => o != p)) Send(o, "game_pause", "state", "false");
        }

        void CreateInvitation(Player p, Dictionary<string, string> m)
        {
            int room = Int(Get(m, "room_id"), -1);
            if (room < 0 || room >= Rooms.Length) { Send(p, "error", "message", "There is no such room."); return; }
            if (p.Match != null) return;
            p.Queue = -1;
            invites.RemoveAll(i => i.From == p);
            Player to = players.FirstOrDefault(o => o != p && o.Logged && o.DeviceId == Get(m, "invite_id"));
            if (to == null) Send(p, "invite_offline");
            else if (Busy(to) || invites.Any(i => i.To == p)) Send(p, "invite_busy");
            else if (LessCoin(p, room)) Send(p, "less_coin");
            else
            {
                invites.Add(new Invite { From = p, To = to, Room = room, At = DateTime.UtcNow });
                Send(to, "invite_user", "user_id", p.DeviceId, "name", p.Name);
                Send(p, "invite_wait", "name", to.Name);
            }
        }

        void AcceptInvitation(Player p)
        {
            Invite i = invites.FirstOrDefault(o => o.To == p);
            if (i == null) { Send(p, "invite_failed"); return; }
            invites.Remove(i);
            if (LessCoin(p, i.Room))
            {
                Send(p, "less_coin");
                Send(i.From, "invite_rejected");
            }
            else if (p.Match != null || i.From.Match != null) Send(p, "invite_failed");
            else StartMatch(i.Room, i.From, p);
        }

        void RejectInvitation(Player p, string owner)
        {
            Invite i = invites.FirstOrDefault(o => o.To == p && (owner == "" || o.From.DeviceId == owner));
            if (i == null) return;
            invites.Remove(i);
            Send(i.From, "invite_rejected");
        }

        void CancelInvitation(Player p)
        {
            foreach (Invite i in invites.Where(o => o.From == p).ToList())
            {
                invites.Remove(i);
                Send(i.To, "invite_failed");
            }
        }

        // A connection that ended: it leaves its match, queue and invitations.
        void Drop(Player p)
        {
            if (!players.Remove(p)) return;
            if (p.Match != null) Leave(p);
            p.Queue = -1;
            foreach (Invite i in invites.Where(o => o.From == p || o.To == p).ToList())
            {
                invites.Remove(i);
                Send(i.From == p ? i.To : i.From, i.From == p ? "invite_failed" : "invite_offline");
            }
            p.Tcp.Close();
        }

        void Tick()
        {
            DateTime now = DateTime.UtcNow;
            foreach (Player p in players.ToList())
            {
                if (now >= p.NextPing)
                {
                    p.NextPing = now.AddSeconds(PingInterval);
                    Send(p, "ping");
                }
                if (p.Queue >= 0 && (now - p.QueuedAt).TotalSeconds >= PairDelay) StartMatch(p.Queue, p, Bot(p));
                if (p.Match != null && p.Match.Started && !p.Paused && (now - p.LastPong).TotalSeconds >= PauseAfter)
                {
                    p.Paused = true;
                    foreach (Player o in p.Match.P.Where(o => o != p)) Send(o, "game_pause", "state", "true");
                }
            }
            foreach (Match g in matches.ToList())
            {
                if (!g.Started)
                {
                    if ((now - g.InfoAt).TotalSeconds < ReadyTimeout) continue;
                    foreach (Player p in g.P) Send(p, "game_timeout");
                    Close(g);
                    continue;
                }
                if ((now - g.StartAt).TotalSeconds >= Rooms[g.Room].Time)
                {
                    foreach (Player p in g.P) Send(p, "game_end");
                    foreach (Player p in g.P) Send(p, "game_over", "info", Info(g));
                    Close(g);
                    continue;
                }
                foreach (Player bot in g.P.Where(o => o.Out == null && now >= o.NextScore))
                {
                    bot.NextScore = now.AddSeconds(BotScoreInterval * (0.5 + random.NextDouble()));
                    int point = random.Next(1, 4);
                    bot.Score += point;
                    ScoreOut(bot, "None", point, "0", "0");
                }
            }
            foreach (Invite i in invites.Where(o => (now - o.At).TotalSeconds >= InviteTimeout).ToList())
            {
                invites.Remove(i);
                Send(i.From, "invite_timeout", "name", i.To.Name);
                Send(i.To, "invite_timeout", "name", i.From.Name);
            }
        }
    }
}
