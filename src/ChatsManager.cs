/*
 * Keeps the client's chat state on top of the game connection's chat service. Reconection attaches
 * the callbacks and resets the room table. OnRoomJoin fills that table, and OnMessagePosted
 * appends each incoming message to its room's list. It also forwards the message to
 * _OnPostedMessage when it belongs to CurrentRoom. An attached ChatController is told about rooms
 * as they are joined, and AddChatController replays existing rooms to it in a fixed order.
 * CurrentRoom is the one shared selection used both for sending and for filtering incoming
 * messages, and several public methods overwrite it directly.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.War.Chat;
using UnityEngine;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots;

public class ChatsManager : MonoBehaviour
{
    private ChatService _chatService;
    private Connection _connection;
    public string CurrentRoom;
    public string CurrentRoomSelect;

    public Action<ChatMessage> _OnPostedMessage;
    public Action<ChatMessage> _OnSendMessage;

    public ChatController ChatController;
    /// <summary>
    /// Joined rooms keyed by full room name; rooms whose name contains "mission" in any letter case
    /// are never added. A new empty dictionary replaces it on every successful Reconection.
    /// </summary>
    public Dictionary<string, ChatRoom> mvChatRoom;
    public Dictionary<string, ChatRoom> mvHistoryChatRoom;

    public bool IsShowChat;

    void Start () 
    {
	}

    public void Reconection()
    {
        // Callbacks are detached from the previous service first so a reconnect does not register
        // them twice.
        if (_chatService != null)
        {
            _chatService.RemoveListener(OnMessagePosted, OnAdminMessagePosted, OnRoomJoin, OnJoinRoomError, OnInviteReceived);
        }
        _connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        // Binding happens only when the game connection is both logged in and connected; otherwise
        // the old service reference and room table stay as they were.
        if (_connection.IsLogined && _connection.IsConnected)
        {
            _chatService = _connection.ChatService;
            _chatService.AddJoinRoomListener(OnRoomJoin, OnJoinRoomError);
            _chatService.AddMessagePostedListener(OnMessagePosted, OnAdminMessagePosted);
            _chatService.OnInviteReceived = OnInviteReceived;
            // The room chosen in settings, "*" or the prefix "language_room_"; OnRoomJoin replaces
            // it with the full name of the first joined room whose name contains it.
            CurrentRoom = CurrentRoomSelect;
            // Rooms from the previous session are dropped here; OnRoomJoin refills the table as
            // the server reports joins.
            mvChatRoom = new Dictionary<string, ChatRoom>();
        }
    }

    private void OnInviteReceived(Contact obj)
    {
    }

    private void OnJoinRoomError(string arg1, string arg2)
    {
    }

    public void ActiveChat(bool active)
    {
        IsShowChat = active;
        // With no controller yet, showing the chat loads the "Chat" scene additively; hiding
        // without a controller only updates IsShowChat.
        if ((ChatController == null) && active)
        {
            Application.LoadLevelAdditive("Chat");
        }
        else if(ChatController != null)
        {
            ChatController.gameObject.SetActive(active);
        }
    }

    public bool IsActiveChat()
    {
        return IsShowChat;
    }
    
    void OnRoomJoin(ChatRoom chatRoom)
    {
        // The check is case-insensitive, so "Mission" and "MISSION" rooms are skipped too, and
        // they reach neither the table nor the controller.
        if (chatRoom.Name.ToLower().Contains("mission"))
        {
            return;
        }
        // A repeated join keeps the first ChatRoom object and its message list, but the controller
        // is still told about the room again.
        if (!mvChatRoom.ContainsKey(chatRoom.Name))
        {
            mvChatRoom.Add(chatRoom.Name, chatRoom);
        }

        if (ChatController != null)
        {
            ChatController.AddRoom(chatRoom.Name);
        }
        // Substring match: with CurrentRoom "language_room_" and a joined room "language_room_en",
        // CurrentRoom becomes "language_room_en". Later rooms then match only if they contain that
        // full name.
        if (chatRoom.Name.Contains(CurrentRoom))
        {
            CurrentRoom = chatRoom.Name;
        }
    }

    void OnAdminMessagePosted(string arg1, string arg2, string arg3, DateTime? arg4)
    {
    }

    public Dictionary<string, ChatRoom> GetChatRooms()
    {
        return mvChatRoom;
    }

    void OnMessagePosted(ChatMessage chatMessage)
    {
        Debug.Log("current message := " + CurrentRoom + "chatRoom := " + chatMessage.RoomId + " message := " + chatMessage.Message);
        // Messages for rooms that are not in the table are not stored, but they are still
        // forwarded if their RoomId equals CurrentRoom.
        if(mvChatRoom.ContainsKey(chatMessage.RoomId))
        {
            mvChatRoom[chatMessage.RoomId].mvMessage.Add(chatMessage);
        }
        // The comparison is exact, so CurrentRoom must already hold a full room name rather than
        // the prefix from settings.
        if( (chatMessage.RoomId == CurrentRoom) && (_OnPostedMessage != null))
        {
            _OnPostedMessage(chatMessage);
        }
    }

    public void SetCurrentRoom(string nameRoom)
    {
        CurrentRoom = nameRoom;
    }

    public void SendMessage(string message)
    {
        // Null or empty text is dropped. The message is addressed to whatever CurrentRoom holds at
        // call time.
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        Debug.Log("Send Message := " + message + " roomId := " + CurrentRoom);
        var newMessage = new ChatMessage {Message = message, RoomId = CurrentRoom};
        _chatService.SendMessage(newMessage);
    }

    /// <summary>
    /// Call de panel Chat
    /// </summary>
    public List<ChatMessage> GetHistory(string IDRoom)
    {
        // Returns the room's own message list rather than a copy, so callers see later appends. It
        // returns null when there are no rooms or the id is unknown.
        if (mvChatRoom == null || mvChatRoom.Count <= 0)
        {
            return null;
        }
        if (mvChatRoom.ContainsKey(IDRoom))
        {
            return mvChatRoom[IDRoom].mvMessage;
        }
        return null;
    }

    /// <summary>
    /// Call de panel mission
    /// </summary>
    public List<ChatMessage> GetHistory()
    {
        if (mvChatRoom.Count <= 0)
        {
            return null;
        }
        // A selection still at the bare prefix, because no language room matched, falls back to
        // the "*" room, and this rewrite of CurrentRoom persists.
        if (CurrentRoom == "language_room_")
        {
            CurrentRoom = "*";
        }
        if (mvChatRoom.ContainsKey(CurrentRoom))
        {
            return mvChatRoom[CurrentRoom].mvMessage;
        }
        return null;
    }

    void Update () 
    {
	    
	}

    public void AddChatController(ChatController chatController)
    {
        ChatController = chatController;
        // Rooms are replayed in three passes: first names containing "language_room_", then names
        // containing "*", then all others. A name matching both of the first two tests is sent in
        // both passes.
        foreach (var itemsChat in mvChatRoom)
        {
            if (itemsChat.Key.Contains("language_room_"))
            {
                ChatController.AddRoom(itemsChat.Key);
            }
        }
        foreach (var itemsChat in mvChatRoom)
        {
            if (itemsChat.Key.Contains("*"))
            {
                chatController.AddRoom(itemsChat.Key);
            }
        }
        foreach (var itemsChat in mvChatRoom)
        {
            if (!itemsChat.Key.Contains("language_room_") && !itemsChat.Key.Contains("*"))
            {
                ChatController.AddRoom(itemsChat.Key);
            }
        }
    }

    public void DelChatController()
    {
        // OnRoomJoin stops forwarding rooms to a controller until AddChatController runs again.
        ChatController = null;
    }

    public void SelectedChatRoom(string nameRoom)
    {
        CurrentRoom = nameRoom;
    }

    public string GetSelectedChatRoom()
    {
        return CurrentRoom;
    }

    public void AddMessageForHistory()
    {
    }

    #region enumerators(s)
    public enum enumChatRoom
    {
        GLOBAL, LOCAL, PRIVATE
    }
    #endregion
}
