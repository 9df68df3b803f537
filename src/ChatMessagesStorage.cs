/*
 * Holds chat history for the process, one list per room id, in a single shared instance. Add
 * creates a room's list on first use and drops messages the list already contains.
 */
using System;
using System.Collections.Generic;

public class ChatMessagesStorage
{
    private ChatMessagesStorage() { }

    public static ChatMessagesStorage Instance = new ChatMessagesStorage();

    private readonly Dictionary<String, List<ChatMessage>> _history = new Dictionary<String, List<ChatMessage>>();

    public bool Add(ChatMessage chatMessage)
    {
        String roomId = chatMessage.RoomId;
        if (!_history.ContainsKey(roomId))
        {
            _history.Add(roomId, new List<ChatMessage>());
        }
        // Contains uses ChatMessage equality. A message already stored returns false, so callers
        // can tell new messages from repeats.
        if (!_history[roomId].Contains(chatMessage))
        {
            _history[roomId].Add(chatMessage);
            return true;
        }
        return false;
    }

    public List<ChatMessage> Get(String roomId)
    {
        if (_history.ContainsKey(roomId))
        {
            // Returns the stored list itself, so later Adds show up in it. An unknown room gets a
            // fresh empty list that is not stored.
            return _history[roomId];
        }
        return new List<ChatMessage>();
    }
}
