// Stand-in for the SmartFox 2X client library: the SmartFox client object.
//
// Wire form: TCP, frames of a 4-byte big-endian length + SFSObject binary (Sfs2X.Core.FrameCodec).
// Every frame is an SFSObject whose key "a" names the action; the other keys are the action's fields.
//
// Client -> server (built by the requests in Sfs2X.Requests):
//   login    {a, u:string user, p:string password, z:string zone, prm?:SFSObject}   LoginRequest
//   logout   {a}                                                                   LogoutRequest
//   join     {a, r:string room name} or {a, rid:int room id}                       JoinRoomRequest
//   pubmsg   {a, m:string message, prm?:SFSObject, rid?:int (absent: last joined)} PublicMessageRequest
//   ext      {a, c:string cmd, p:SFSObject params, rid?:int}                      ExtensionRequest
// Server -> client (turned into SFSEvents, Params keys in brackets):
//   login     {a, u:user, z:string zone, prm?:SFSObject}  -> LOGIN [user, zone, data]
//   loginError{a, em:string, ec:short}                   -> LOGIN_ERROR [errorMessage, errorCode]
//   logout    {a}                                        -> LOGOUT []
//   ext       {a, c:string, p:SFSObject, rid?:int}       -> EXTENSION_RESPONSE [cmd, params, room (null if no rid)]
//   join      {a, r:room}                                -> ROOM_JOIN [room]
//   joinError {a, em:string, ec:short}                   -> ROOM_JOIN_ERROR [errorMessage, errorCode]
//   pubmsg    {a, rid:int, u:user, m:string, prm?:SFSObject} -> PUBLIC_MESSAGE [room, sender, message, data]
//   user = {id:int, n:string}; room = {id:int, n:string, ul:SFSArray of user} (User/Room.ToSFSObject).
// Raised by the client itself: CONNECTION [success, errorMessage] after Connect;
// CONNECTION_LOST [reason] when the socket closes: "manual" after Disconnect(), otherwise "unknown".
// With ThreadSafeMode (the default) events wait in a queue until ProcessEvents() is called, and
// MySelf, LastJoinedRoom and JoinedRooms change only then, on the caller's thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly ConcurrentQueue<object> queue = new ConcurrentQueue<object>();
        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly object writeLock = new object();
        private TcpClient client;
        private NetworkStream stream;
        private volatile bool connected;
        private volatile bool manualDisconnect;

        public SmartFox()
            : this(false)
        {
        }

        public SmartFox(bool debug)
        {
            Debug = debug;
            ThreadSafeMode = true;
            JoinedRooms = new List<Room>();
        }

        public bool Debug { get; set; }

        public bool ThreadSafeMode { get; set; }

        public string Version
        {
            get { return "2.0-standin"; }
        }

        public bool IsConnected
        {
            get { return connected; }
        }

        public string CurrentZone { get; private set; }

        public User MySelf { get; private set; }

        public Room LastJoinedRoom { get; private set; }

        public List<Room> JoinedRooms { get; private set; }

        public Room GetRoomById(int id)
        {
            return JoinedRooms.Find(r => r.Id == id);
        }

        public Room GetRoomByName(string name)
        {
            return JoinedRooms.Find(r => r.Name == name);
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(eventType, out list))
                    listeners[eventType] = list = new List<EventListenerDelegate>();
                list.Add(listener);
            }
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                List<EventListenerDelegate> list;
                if (listeners.TryGetValue(eventType, out list))
                    list.Remove(listener);
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (listeners)
                listeners.Clear();
        }

        // Connects on a background thread, which then reads the server's frames.
        public void Connect(string host, int port)
        {
            manualDisconnect = false;
            var thread = new Thread(() => Run(host, port));
            thread.IsBackground = true;
            thread.Name = "SFS2X reader";
            thread.Start();
        }

        public void Disconnect()
        {
            manualDisconnect = true;
            CloseSocket();
        }

        public void KillConnection()
        {
            CloseSocket();
        }

        public void Send(IRequest request)
        {
            ISFSObject frame = request.ToFrame();
            if (!connected)
            {
                Log("not connected, dropped " + frame.GetUtfString("a"));
                return;
            }
            Log("send " + frame.GetUtfString("a"));
            try
            {
                lock (writeLock)
                    FrameCodec.Write(stream, frame);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The reader thread notices the closed socket and reports the loss.
                CloseSocket();
            }
        }

        public void ProcessEvents()
        {
            object item;
            while (queue.TryDequeue(out item))
                Handle(item);
        }

        private void Run(string host, int port)
        {
            var tcp = new TcpClient();
            try
            {
                tcp.Connect(host, port);
                tcp.NoDelay = true;
            }
            catch (Exception e) when (e is SocketException || e is ArgumentException)
            {
                tcp.Dispose();
                Post(new SFSEvent(SFSEvent.CONNECTION, new Hashtable { { "success", false }, { "errorMessage", e.Message } }));
                return;
            }
            NetworkStream ns = tcp.GetStream();
            lock (writeLock)
            {
                client = tcp;
                stream = ns;
                connected = true;
            }
            Post(new SFSEvent(SFSEvent.CONNECTION, new Hashtable { { "success", true } }));
            try
            {
                ISFSObject frame;
                while ((frame = FrameCodec.Read(ns)) != null)
                {
                    Log("received " + frame.GetUtfString("a"));
                    Post(frame);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidDataException)
            {
                Log("read ended: " + e.Message);
            }
            lock (writeLock)
            {
                if (client == tcp)
                {
                    connected = false;
                    client = null;
                    stream = null;
                }
            }
            tcp.Dispose();
            Post(new SFSEvent(SFSEvent.CONNECTION_LOST, new Hashtable { { "reason", manualDisconnect ? "manual" : "unknown" } }));
        }

        private void CloseSocket()
        {
            lock (writeLock)
            {
                if (client != null)
                    client.Close();
            }
        }

        private void Post(object item)
        {
            if (ThreadSafeMode)
                queue.Enqueue(item);
            else
                Handle(item);
        }

        private void Handle(object item)
        {
            var evt = item as BaseEvent ?? FrameToEvent((ISFSObject)item);
            if (evt == null)
                return;
            if (evt.Type == SFSEvent.CONNECTION_LOST)
                ClearSession();
            EventListenerDelegate[] targets;
            lock (listeners)
            {
                List<EventListenerDelegate> list;
                if (!listeners.TryGetValue(evt.Type, out list))
                    return;
                targets = list.ToArray();
            }
            foreach (var listener in targets)
                listener(evt);
        }

        private void ClearSession()
        {
            MySelf = null;
            CurrentZone = null;
            LastJoinedRoom = null;
            JoinedRooms.Clear();
        }

        private static Hashtable Error(ISFSObject frame)
        {
            return new Hashtable { { "errorMessage", frame.GetUtfString("em") }, { "errorCode", frame.GetShort("ec") } };
        }

        // Applies a server frame to the client's state and returns its event, or null for an unknown action.
        private BaseEvent FrameToEvent(ISFSObject frame)
        {
            switch (frame.GetUtfString("a"))
            {
                case "login":
                    MySelf = User.FromSFSObject(frame.GetSFSObject("u"));
                    MySelf.IsItMe = true;
                    CurrentZone = frame.GetUtfString("z");
                    return new SFSEvent(SFSEvent.LOGIN, new Hashtable { { "user", MySelf }, { "zone", CurrentZone }, { "data", frame.GetSFSObject("prm") ?? new SFSObject() } });
                case "loginError":
                    return new SFSEvent(SFSEvent.LOGIN_ERROR, Error(frame));
                case "logout":
                    ClearSession();
                    return new SFSEvent(SFSEvent.LOGOUT, new Hashtable());
                case "ext":
                    Room source = frame.ContainsKey("rid") ? GetRoomById(frame.GetInt("rid")) : null;
                    return new SFSEvent(SFSEvent.EXTENSION_RESPONSE, new Hashtable { { "cmd", frame.GetUtfString("c") }, { "params", frame.GetSFSObject("p") ?? new SFSObject() }, { "room", source } });
                case "join":
                    Room room = Room.FromSFSObject(frame.GetSFSObject("r"));
                    JoinedRooms.RemoveAll(r => r.Id == room.Id);
                    JoinedRooms.Add(room);
                    LastJoinedRoom = room;
                    return new SFSEvent(SFSEvent.ROOM_JOIN, new Hashtable { { "room", room } });
                case "joinError":
                    return new SFSEvent(SFSEvent.ROOM_JOIN_ERROR, Error(frame));
                case "pubmsg":
                    Room target = GetRoomById(frame.GetInt("rid"));
                    User sender = User.FromSFSObject(frame.GetSFSObject("u"));
                    if (target != null)
                        sender = target.GetUserById(sender.Id) ?? sender;
                    sender.IsItMe = MySelf != null && sender.Id == MySelf.Id;
                    return new SFSEvent(SFSEvent.PUBLIC_MESSAGE, new Hashtable { { "room", target }, { "sender", sender }, { "message", frame.GetUtfString("m") }, { "data", frame.GetSFSObject("prm") ?? new SFSObject() } });
                default:
                    Log("unknown action " + frame.GetUtfString("a"));
                    return null;
            }
        }

        private void Log(string message)
        {
            if (Debug)
                Console.WriteLine("[SFS2X] " + message);
        }
    }
}
