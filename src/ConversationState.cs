/*
 * Two states of a conversation: normal, or holding a new message.
 */
using UnityEngine;

public enum ConversationState {
	Normal,
	NewMessage
};
