/*
 * Turns the connection's SmartFox room events into chat callbacks. The constructor subscribes to
 * room join, join error and public message events. Each event becomes a ChatRoom, an error pair or
 * a ChatMessage and goes to each listener currently in the matching list. Listeners are added and
 * removed through the Add and Remove methods, and each list is copied before it is walked, so a
 * listener may remove itself during its call. Outgoing chat goes back through the connection as a
 * public message to the named room.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Net.Galreto.War.Chat
{
    /// <summary>
    /// Chat on SmartFox rooms. The server joins the user to its chat rooms after login; a room is
    /// a ChatRoom named as the SmartFox room, and a message's RoomId is that name. Public messages
    /// carry {ts: long ms since 1970 UTC, nick: the sender's nick, alliance, admin: bool} in their
    /// data, each optional.
    /// </summary>
    public class ChatService
    {
        private readonly Net.Galreto.Warbots.Server.Connection.Connection _conn;
        private readonly List<Action<ChatRoom>> _onJoined = new List<Action<ChatRoom>>();
        private readonly List<Action<string, string>> _onJoinError = new List<Action<string, string>>();
        private readonly List<Action<ChatMessage>> _onPosted = new List<Action<ChatMessage>>();
        private readonly List<Action<string, string, string, DateTime?>> _onAdminPosted = new List<Action<string, string, string, DateTime?>>();

        /// <summary>
        /// Kept as one delegate, not a list. RemoveListener clears it only when the same delegate
        /// is passed.
        /// </summary>
        public Action<Contact> OnInviteReceived;

        public ChatService(Net.Galreto.Warbots.Server.Connection.Connection conn)
        {
            _conn = conn;
            _conn.SmartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
            _conn.SmartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
            _conn.SmartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
        }

        /// <summary>
        /// joined also hears of the rooms joined before this call, from the connection's next
        /// ExecuteTask (the caller may not be ready for them yet when this returns).
        /// </summary>
        public void AddJoinRoomListener(Action<ChatRoom> joined, Action<string, string> joinError)
        {
            // The lists allow duplicates, so a listener added twice is called twice per event.
            _onJoined.Add(joined);
            _onJoinError.Add(joinError);
            // The joined rooms are copied now. A room joined after this call is not replayed by
            // the task but reaches joined through OnRoomJoin.
            Room[] rooms = _conn.SmartFox.JoinedRooms.ToArray();
            _conn.AddTask(() =>
            {
                // A listener removed before the task runs gets no replay.
                if (!_onJoined.Contains(joined))
                {
                    return;
                }
                foreach (Room room in rooms)
                {
                    joined(ToChatRoom(room));
                }
            });
        }

        public void AddMessagePostedListener(Action<ChatMessage> posted, Action<string, string, string, DateTime?> adminPosted)
        {
            _onPosted.Add(posted);
            _onAdminPosted.Add(adminPosted);
        }

        public void RemoveListener(Action<ChatMessage> posted, Action<string, string, string, DateTime?> adminPosted,
            Action<ChatRoom> joined, Action<string, string> joinError, Action<Contact> inviteReceived)
        {
            // List.Remove drops one matching entry. Passing a delegate that was never added does
            // nothing.
            _onPosted.Remove(posted);
            _onAdminPosted.Remove(adminPosted);
            _onJoined.Remove(joined);
            _onJoinError.Remove(joinError);
            if (OnInviteReceived == inviteReceived)
            {
                OnInviteReceived = null;
            }
        }

        /// <summary>
        /// Posts to the joined room named message.RoomId; the server echoes it to the room.
        /// </summary>
        public void SendMessage(ChatMessage message)
        {
            // The room is looked up by name among the client's rooms; an unknown name is logged
            // and nothing is sent.
            Room room = _conn.SmartFox.GetRoomByName(message.RoomId);
            if (room == null)
            {
                UnityEngine.Debug.LogWarning("chat: room '" + message.RoomId + "' not joined");
                return;
            }
            _conn.Send(new PublicMessageRequest(message.Message, null, room));
        }

        private static ChatRoom ToChatRoom(Room room)
        {
            var chatRoom = new ChatRoom();
            // The ChatRoom keeps the SmartFox room object as well as its name.
            chatRoom.Init(room.Name);
            chatRoom.SfsRoom = room;
            return chatRoom;
        }

        private void OnRoomJoin(BaseEvent evt)
        {
            ChatRoom chatRoom = ToChatRoom((Room)evt.Params["room"]);
            foreach (var joined in _onJoined.ToArray())
            {
                joined(chatRoom);
            }
        }

        private void OnRoomJoinError(BaseEvent evt)
        {
            string message = (string)evt.Params["errorMessage"];
            string code = evt.Params["errorCode"].ToString();
            foreach (var joinError in _onJoinError.ToArray())
            {
                joinError(message, code);
            }
        }

        private void OnPublicMessage(BaseEvent evt)
        {
            var room = (Room)evt.Params["room"];
            var sender = (User)evt.Params["sender"];
            var text = (string)evt.Params["message"];
            var data = (ISFSObject)evt.Params["data"];
            if (room == null)
            {
                // A message without a room is dropped.
                return;
            }
            string roomName = room.Name;
            DateTime? time = null;
            if (data.ContainsKey("ts"))
            {
                // ts counts milliseconds after the Unix epoch in UTC and is shown in local time;
                // for example, ts 90000 is 90 seconds after the epoch.
                time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(data.GetLong("ts")).ToLocalTime();
            }
            // An admin message goes only to the admin listeners and never to the ordinary ones. It
            // carries the SmartFox sender name rather than nick.
            if (data.ContainsKey("admin") && data.GetBool("admin"))
            {
                foreach (var adminPosted in _onAdminPosted.ToArray())
                {
                    adminPosted(roomName, sender.Name, text, time);
                }
                return;
            }
            string alliance = data.ContainsKey("alliance") ? data.GetUtfString("alliance") : null;
            // Without nick, the SmartFox user name is the author; without ts, the message is built
            // with no time.
            string author = data.ContainsKey("nick") ? data.GetUtfString("nick") : sender.Name;
            var message = time.HasValue
                ? new ChatMessage(roomName, author, alliance, text, time.Value)
                : new ChatMessage(roomName, author, alliance, text, (long?)null);
            foreach (var posted in _onPosted.ToArray())
            {
                posted(message);
            }
        }
    }
}
