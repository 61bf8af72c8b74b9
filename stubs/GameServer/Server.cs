// Part of the game server's stand-in (a plain stand-in, not a rebuilt server): the core.
// Socket side: TCP on 127.0.0.1, one JSON message per "\n" each way; each message is parsed by its
// messageId into the class of src/Messages and handed to the handler an area registered for it.
//
// Adding an area (wars, games, puzzles, chat, tournaments, profiles): write Server.<Area>.cs with
//   partial void Setup<Area>() { On<SomeRequest>(OnSomeRequest); AfterLogin.Add(...); OnHttp(...); }
// Setup runs in Start, after the seed is loaded (read the area's part of seed.json from Seed).
// Every handler runs under the one lock Sync; send with Send / SendToPlayer / SendToPlayers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The client's MessageUtils.Delimiter.</summary>
        public const string Delimiter = "\n";
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>The one lock around all state; every handler runs inside it.</summary>
        public readonly object Sync = new object();
        /// <summary>Where the console lines go (set to null to keep quiet).</summary>
        public Action<string> Log = Console.WriteLine;

        public int SocketPort { get; private set; }
        public int HttpPort { get; private set; }

        // ---- state ----
        internal readonly Dictionary<long, User> Users = new Dictionary<long, User>();
        internal readonly Dictionary<int, Academy> Academies = new Dictionary<int, Academy>();
        internal readonly Dictionary<long, Group> Groups = new Dictionary<long, Group>();
        internal readonly List<Session> Sessions = new List<Session>();
        /// <summary>The whole seed file; each area reads its own part in its Setup.</summary>
        internal JObject Seed;
        private long lastId = 10000;
        private int lastConnection;

        // ---- extension points ----
        private sealed class Handler { public Type Type; public Action<Session, BaseMessage> Run; }
        private readonly Dictionary<int, Handler> handlers = new Dictionary<int, Handler>();
        /// <summary>Run in order after a successful login, after MyInstitutionsResponse.</summary>
        internal readonly List<Action<Session, User>> AfterLogin = new List<Action<Session, User>>();
        /// <summary>Run when a connection closes (the session still carries its PlayerId).</summary>
        internal readonly List<Action<Session>> AfterDisconnect = new List<Action<Session>>();

        partial void SetupAccounts();
        partial void SetupChat();
        partial void SetupPuzzles();
        partial void SetupWars();
        partial void SetupGames();
        partial void SetupTournaments();
        partial void SetupProfiles();

        private readonly List<Traffic> received = new List<Traffic>();
        private readonly List<Traffic> sent = new List<Traffic>();
        private TcpListener socketListener;
        private bool running;

        /// <summary>Starts both listeners on 127.0.0.1. Port 0 picks a free port (see SocketPort, HttpPort).
        /// seedPath null = seed.json beside the program.</summary>
        public void Start(int socketPort, int httpPort, string seedPath = null)
        {
            lock (Sync)
            {
                if (running) throw new InvalidOperationException("already started");
                LoadSeed(seedPath ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "seed.json"));
                SetupAccounts();
                SetupChat();
                SetupPuzzles();
                SetupWars();
                SetupGames();
                SetupTournaments();
                SetupProfiles();

                socketListener = new TcpListener(IPAddress.Loopback, socketPort);
                socketListener.Start();
                SocketPort = ((IPEndPoint)socketListener.LocalEndpoint).Port;
                StartHttp(httpPort);
                running = true;
            }
            new Thread(AcceptLoop) { IsBackground = true, Name = "gs-accept" }.Start();
            Write("game server stand-in: socket 127.0.0.1:" + SocketPort + ", http 127.0.0.1:" + HttpPort);
        }

        public void Stop()
        {
            List<Session> open;
            lock (Sync)
            {
                if (!running) return;
                running = false;
                open = Sessions.ToList();
            }
            socketListener.Stop();
            StopHttp();
            foreach (Session s in open) s.Client.Close();
        }

        // ---- registration ----

        /// <summary>Registers the handler of a client message; the id is the one T's constructor passes.</summary>
        internal void On<T>(Action<Session, T> handler) where T : BaseMessage, new()
        {
            int id = new T().messageId;
            if (handlers.ContainsKey(id)) throw new InvalidOperationException("message id " + id + " registered twice");
            handlers[id] = new Handler { Type = typeof(T), Run = (s, m) => handler(s, (T)m) };
        }

        // ---- seed ----

        private void LoadSeed(string path)
        {
            Seed = JObject.Parse(File.ReadAllText(path));
            foreach (Academy a in Seed["academies"]?.ToObject<List<Academy>>() ?? new List<Academy>())
            {
                Academies[a.InstitutionId] = a;
                Groups[a.DefaultGroupId] = new Group { GroupId = a.DefaultGroupId, InstitutionId = a.InstitutionId, GroupName = a.InstitutionName };
            }
            foreach (User u in Seed["users"]?.ToObject<List<User>>() ?? new List<User>())
                AddUser(u);
            lastId = Math.Max(lastId, Math.Max(Users.Keys.DefaultIfEmpty().Max(), Groups.Keys.DefaultIfEmpty().Max()));
        }

        /// <summary>A fresh id, unique across users, groups and whatever else an area numbers.</summary>
        internal long NewId() { return ++lastId; }

        /// <summary>Adds a user and puts them in their academies' default groups (coaches as admins).</summary>
        internal void AddUser(User u)
        {
            Users[u.Id] = u;
            foreach (Membership m in u.Academies)
            {
                Academy a;
                Group g;
                if (!Academies.TryGetValue(m.InstitutionId, out a) || !Groups.TryGetValue(a.DefaultGroupId, out g)) continue;
                if (!g.Members.Contains(u.Id)) g.Members.Add(u.Id);
                if (u.IsCoach && !g.Admins.Contains(u.Id)) g.Admins.Add(u.Id);
            }
        }

        internal static string Now() { return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture); }

        // ---- lookups and builders shared by the areas ----

        /// <summary>The logged-in user of a connection, or null.</summary>
        internal User UserOf(Session s)
        {
            User u;
            return s != null && Users.TryGetValue(s.PlayerId, out u) ? u : null;
        }

        public User GetUser(long playerId)
        {
            lock (Sync) { User u; return Users.TryGetValue(playerId, out u) ? u : null; }
        }

        /// <summary>Finds a user by email (anything with '@') or mobile, normalised as the client does.</summary>
        public User FindUser(string emailOrMobile)
        {
            if (string.IsNullOrWhiteSpace(emailOrMobile)) return null;
            lock (Sync)
            {
                if (emailOrMobile.Contains("@"))
                {
                    string e = NormEmail(emailOrMobile);
                    return Users.Values.FirstOrDefault(u => u.Email != null && NormEmail(u.Email) == e);
                }
                string m = NormMobile(emailOrMobile);
                return m == null ? null : Users.Values.FirstOrDefault(u => u.Mobile != null && NormMobile(u.Mobile) == m);
            }
        }

        internal static string NormEmail(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            return s.Replace(" ", "").Trim().ToLowerInvariant();
        }

        /// <summary>Digits only, the last ten kept (as Utilities.ValidateLoginId does).</summary>
        internal static string NormMobile(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            string d = new string(s.Where(char.IsDigit).ToArray());
            if (d.Length == 0) return null;
            return d.Length > 10 ? d.Substring(d.Length - 10) : d;
        }

        internal Institution InstitutionOf(Membership m)
        {
            Academy a;
            if (m == null || !Academies.TryGetValue(m.InstitutionId, out a)) return null;
            return new Institution
            {
                institutionId = a.InstitutionId, institutionName = a.InstitutionName, institutionImageURL = a.InstitutionImageURL,
                joinedDate = m.JoinedDate, defaultGroupId = a.DefaultGroupId
            };
        }

        /// <summary>The user as any of the client's player records.</summary>
        internal T ToPlayer<T>(User u) where T : BasePlayer, new()
        {
            return new T { playerId = u.Id, name = u.Name, fbId = u.FbId, isCoach = u.IsCoach, profilePicType = u.ProfilePicType };
        }

        internal ChatGroup ToChatGroup(Group g)
        {
            return new ChatGroup
            {
                groupId = g.GroupId, institutionId = g.InstitutionId, groupName = g.GroupName, isSingleUser = g.IsSingleUser,
                groupImage = g.GroupImage, adminList = g.Admins.ToList(),
                membersList = g.Members.Where(Users.ContainsKey).Select(id => ToPlayer<PlayerChat>(Users[id])).ToList()
            };
        }

        // ---- sending ----

        /// <summary>Sends one message to one connection (toJSON + "\n").</summary>
        internal void Send(Session s, BaseMessage m)
        {
            string json = m.toJSON();
            lock (Sync)
            {
                int n;
                s.SentCounts.TryGetValue(m.messageId, out n);
                s.SentCounts[m.messageId] = n + 1;
                if (m.messageId != MessageIDConstants.HEARTBEAT)
                {
                    sent.Add(new Traffic { PlayerId = s.PlayerId, MessageId = m.messageId, Message = m });
                    Write("-> #" + s.Id + " p" + s.PlayerId + " " + m.messageId + " " + m.GetType().Name + " " + Short(json));
                }
                if (!s.Write(json)) Write("   (#" + s.Id + " is closed, not sent)");
            }
        }

        /// <summary>Sends to every live connection of a player; returns how many got it.</summary>
        internal int SendToPlayer(long playerId, BaseMessage m)
        {
            List<Session> to;
            lock (Sync) to = Sessions.Where(s => s.PlayerId == playerId && playerId > 0).ToList();
            foreach (Session s in to) Send(s, m);
            return to.Count;
        }

        internal void SendToPlayers(IEnumerable<long> playerIds, BaseMessage m)
        {
            foreach (long id in playerIds.Distinct().ToList()) SendToPlayer(id, m);
        }

        /// <summary>How many messages with this id were sent to the connection so far.</summary>
        internal int SentCount(Session s, int messageId)
        {
            int n;
            lock (Sync) return s.SentCounts.TryGetValue(messageId, out n) ? n : 0;
        }

        // ---- for the tests ----

        /// <summary>A copy of what the server received so far (heartbeats excluded).</summary>
        public List<Traffic> ReceivedMessages() { lock (Sync) return received.ToList(); }

        /// <summary>A copy of what the server sent so far (heartbeats excluded).</summary>
        public List<Traffic> SentMessages() { lock (Sync) return sent.ToList(); }

        // ---- socket plumbing ----

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = socketListener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                c.NoDelay = true;
                Session s = new Session { Client = c, Stream = c.GetStream() };
                lock (Sync)
                {
                    if (!running) { c.Close(); return; }
                    s.Id = ++lastConnection;
                    Sessions.Add(s);
                }
                Write("connection #" + s.Id + " opened");
                new Thread(() => ReadLoop(s)) { IsBackground = true, Name = "gs-conn-" + s.Id }.Start();
            }
        }

        private void ReadLoop(Session s)
        {
            try
            {
                StreamReader reader = new StreamReader(s.Stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                    if (line.Trim().Length > 0) Receive(s, line);
            }
            catch (Exception) { }
            finally
            {
                lock (Sync)
                {
                    Sessions.Remove(s);
                    Write("connection #" + s.Id + " closed (p" + s.PlayerId + ")");
                    foreach (Action<Session> hook in AfterDisconnect.ToList())
                    {
                        try { hook(s); } catch (Exception e) { Write("   after-disconnect hook failed: " + e); }
                    }
                }
                s.Client.Close();
            }
        }

        private void Receive(Session s, string line)
        {
            int id;
            try { id = (int)JObject.Parse(line)["messageId"]; }
            catch (Exception) { Write("<- #" + s.Id + " unreadable, ignored: " + Short(line)); return; }

            lock (Sync)
            {
                Handler h;
                handlers.TryGetValue(id, out h);
                BaseMessage m = null;
                if (h != null)
                {
                    try { m = (BaseMessage)JsonConvert.DeserializeObject(line, h.Type); }
                    catch (Exception e) { Write("<- #" + s.Id + " " + id + " does not parse as " + h.Type.Name + ": " + e.Message); return; }
                }
                if (id != MessageIDConstants.HEARTBEAT)
                {
                    received.Add(new Traffic { PlayerId = s.PlayerId, MessageId = id, Message = m });
                    Write("<- #" + s.Id + " p" + s.PlayerId + " " + id + " " + (h == null ? "(no handler, ignored)" : h.Type.Name) + " " + Short(line));
                }
                if (h == null) return;
                try { h.Run(s, m); }
                catch (Exception e) { Write("   handler of " + id + " failed: " + e); }
            }
        }

        private static string Short(string json)
        {
            return json.Length <= 160 ? json : json.Substring(0, 160) + "…";
        }

        internal void Write(string line)
        {
            Action<string> log = Log;
            if (log != null) log("[gs] " + line);
        }
    }
}
