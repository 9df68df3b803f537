// Stand-in for the game server: TCP listener, sessions, zone logins, rooms and public messages.
// It speaks the Sfs2X stand-in's wire form (frames and actions listed at the top of stubs/Sfs2X/SmartFox.cs).
// Every frame is handled under one lock (shared by all instances), which also guards the accounts, the rooms and the
// transformers' shared buffer rings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const string SecurityZone = "WBSecurity";
        public const string GameZone = "WarBots";

        private static readonly object gate = new object();
        private readonly List<Session> sessions = new List<Session>();
        private readonly List<ChatRoom> rooms = new List<ChatRoom>();
        private readonly Seed seed;
        private readonly AccountStore accounts;
        private TcpListener listener;
        private Thread acceptThread;
        private int nextUserId;

        // seedPath: the data file; null for seed.json beside the server's assembly.
        public GameServer(string seedPath = null)
        {
            seed = Seed.Load(seedPath ?? Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "seed.json"));
            accounts = new AccountStore(seed);
            handlers = Handlers();
        }

        // The port listened on (the one chosen by the system when Start was given 0).
        public int Port { get; private set; }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(Accept) { IsBackground = true, Name = "GameServer accept" };
            acceptThread.Start();
            Log("listening on 127.0.0.1:" + Port);
        }

        public void Stop()
        {
            listener.Stop();
            acceptThread.Join();
            lock (gate)
            {
                foreach (Session s in sessions.ToArray())
                    s.Client.Close();
            }
            Log("stopped");
        }

        private static readonly object logLock = new object();

        // Sees each log line too (the tests run the server in-process, so they cannot read its standard output).
        public static event Action<string> Logged;

        public static void Log(string line)
        {
            lock (logLock)
            {
                Console.Out.WriteLine("[GameServer] " + line);
                Console.Out.Flush();
                Logged?.Invoke(line);
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                client.NoDelay = true;
                var session = new Session(client, Interlocked.Increment(ref nextUserId));
                lock (gate)
                    sessions.Add(session);
                new Thread(() => Serve(session)) { IsBackground = true, Name = "GameServer session " + session.Id }.Start();
            }
        }

        private void Serve(Session s)
        {
            Log("#" + s.Id + " connected");
            try
            {
                ISFSObject frame;
                while ((frame = FrameCodec.Read(s.Stream)) != null)
                {
                    lock (gate)
                        Handle(s, frame);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidDataException)
            {
            }
            lock (gate)
            {
                LeaveRooms(s);
                sessions.Remove(s);
            }
            s.Client.Close();
            Log("#" + s.Id + " disconnected");
        }

        private void Handle(Session s, ISFSObject frame)
        {
            string action = frame.GetUtfString("a");
            switch (action)
            {
                case "login":
                    Login(s, frame.GetUtfString("u"), frame.GetUtfString("p"), frame.GetUtfString("z"));
                    break;
                case "logout":
                    Log(s + " logout");
                    LeaveRooms(s);
                    s.User = null;
                    s.Zone = null;
                    s.Account = null;
                    s.Send(Frame("logout"));
                    break;
                case "join":
                    Join(s, frame);
                    break;
                case "pubmsg":
                    PublicMessage(s, frame);
                    break;
                case "ext":
                    Extension(s, frame.GetUtfString("c"), frame.GetSFSObject("p") ?? new SFSObject());
                    break;
                default:
                    Log(s + " unknown action " + action);
                    break;
            }
        }

        private void Login(Session s, string user, string password, string zone)
        {
            string error = null;
            short code = 0;
            Account account = null;
            if (s.User != null)
            {
                error = "Already logged in";
                code = 6;
            }
            else if (zone == GameZone)
            {
                account = accounts.Find(user);
                if (account == null)
                {
                    error = "Unknown login: " + user;
                    code = 2;
                }
                else if (account.Info.PasswordHash != password)
                {
                    error = "Wrong password";
                    code = 3;
                    account = null;
                }
            }
            else if (zone != SecurityZone)
            {
                error = "Unknown zone: " + zone;
                code = 1;
            }
            if (error != null)
            {
                Log(s + " login " + user + " in " + zone + " -> loginError: " + error);
                ISFSObject reply = Frame("loginError");
                reply.PutUtfString("em", error);
                reply.PutShort("ec", code);
                s.Send(reply);
                return;
            }
            s.Account = account;
            s.Zone = zone;
            s.User = new User(s.Id, account != null ? account.Info.Login : user);
            Log(s + " login in " + zone + " -> login");
            ISFSObject ok = Frame("login");
            ok.PutSFSObject("u", s.User.ToSFSObject());
            ok.PutUtfString("z", zone);
            s.Send(ok);
            if (account != null)
            {
                foreach (string name in seed.ChatRooms)
                    JoinRoom(s, FindOrAddRoom(name));
            }
        }

        private void Join(Session s, ISFSObject frame)
        {
            ChatRoom room = null;
            if (s.User != null && frame.ContainsKey("rid"))
                room = rooms.Find(r => r.Id == frame.GetInt("rid"));
            else if (s.User != null)
                room = FindOrAddRoom(frame.GetUtfString("r"));
            if (room == null)
            {
                Log(s + " join -> joinError");
                ISFSObject error = Frame("joinError");
                error.PutUtfString("em", s.User == null ? "Not logged in" : "No such room");
                error.PutShort("ec", 19);
                s.Send(error);
                return;
            }
            JoinRoom(s, room);
        }

        private ChatRoom FindOrAddRoom(string name)
        {
            ChatRoom room = rooms.Find(r => r.Name == name);
            if (room == null && !string.IsNullOrEmpty(name))
                rooms.Add(room = new ChatRoom(rooms.Count + 1, name));
            return room;
        }

        private void JoinRoom(Session s, ChatRoom room)
        {
            if (!room.Members.Contains(s))
                room.Members.Add(s);
            s.LastRoom = room;
            Log(s + " join " + room.Name + " -> join (" + room.Members.Count + " users)");
            ISFSObject reply = Frame("join");
            reply.PutSFSObject("r", room.ToSFSObject());
            s.Send(reply);
        }

        private void PublicMessage(Session s, ISFSObject frame)
        {
            ChatRoom room = frame.ContainsKey("rid") ? rooms.Find(r => r.Id == frame.GetInt("rid")) : s.LastRoom;
            if (room == null || !room.Members.Contains(s))
            {
                Log(s + " pubmsg: not in that room, dropped");
                return;
            }
            Log(s + " pubmsg to " + room.Name + " (" + room.Members.Count + " users)");
            ISFSObject msg = Frame("pubmsg");
            msg.PutInt("rid", room.Id);
            msg.PutSFSObject("u", s.User.ToSFSObject());
            msg.PutUtfString("m", frame.GetUtfString("m") ?? string.Empty);
            ISFSObject prm = frame.GetSFSObject("prm") ?? new SFSObject();
            if (!prm.ContainsKey("ts"))
                prm.PutLong("ts", DateTimeExt.ToUnixTime(DateTime.UtcNow));
            if (s.Account != null)
                prm.PutUtfString("nick", s.Account.Info.NickName);
            msg.PutSFSObject("prm", prm);
            foreach (Session member in room.Members)
                member.Send(msg);
        }

        private void LeaveRooms(Session s)
        {
            foreach (ChatRoom room in rooms)
                room.Members.Remove(s);
            s.LastRoom = null;
        }

        private void Extension(Session s, string cmd, ISFSObject p)
        {
            Handler handler;
            string error = null;
            if (!handlers.TryGetValue(cmd ?? string.Empty, out handler))
                error = "no handler";
            else if (s.User == null)
                error = "not logged in";
            else if (handler.NeedsAccount && s.Account == null)
                error = "not logged in to " + GameZone;
            if (error == null)
            {
                s.Replied.Clear();
                // The account's nanobots have grown since its last request.
                s.Account?.GrowNanoBots(seed.StaticProperties.NanobotsGenerateSpeed);
                try
                {
                    handler.Run(s, p);
                    Log(s + " " + cmd + " -> " + (s.Replied.Count == 0 ? "(no reply)" : string.Join(", ", s.Replied)));
                    return;
                }
                catch (Exception e)
                {
                    error = e.ToString();
                }
            }
            Log(s + " " + cmd + " -> server.Error: " + error);
            ISFSObject reply = new SFSObject();
            reply.PutUtfString("request", cmd);
            reply.PutUtfString("error", error);
            s.Reply("server.Error", reply);
        }

        private static ISFSObject Frame(string action)
        {
            var frame = new SFSObject();
            frame.PutUtfString("a", action);
            return frame;
        }

        public class Session
        {
            private readonly object writeLock = new object();

            public Session(TcpClient client, int id)
            {
                Client = client;
                Stream = client.GetStream();
                Id = id;
            }

            public int Id { get; private set; }
            public TcpClient Client { get; private set; }
            public NetworkStream Stream { get; private set; }
            public User User { get; set; }
            public string Zone { get; set; }
            public Account Account { get; set; }
            public ChatRoom LastRoom { get; set; }
            public List<string> Replied { get; } = new List<string>();

            public void Send(ISFSObject frame)
            {
                try
                {
                    lock (writeLock)
                        FrameCodec.Write(Stream, frame);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    Client.Close();
                }
            }

            // An extension response.
            public void Reply(string cmd, ISFSObject parameters)
            {
                Replied.Add(cmd);
                ISFSObject frame = Frame("ext");
                frame.PutUtfString("c", cmd);
                frame.PutSFSObject("p", parameters ?? new SFSObject());
                Send(frame);
            }

            public override string ToString()
            {
                return "#" + Id + (User != null ? " " + User.Name : string.Empty);
            }
        }

        public class ChatRoom
        {
            public ChatRoom(int id, string name)
            {
                Id = id;
                Name = name;
            }

            public int Id { get; private set; }
            public string Name { get; private set; }
            public List<Session> Members { get; } = new List<Session>();

            public ISFSObject ToSFSObject()
            {
                var room = new Room(Id, Name);
                room.UserList.AddRange(Members.Select(m => m.User));
                return room.ToSFSObject();
            }
        }
    }
}
