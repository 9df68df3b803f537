/*
 * Two placement choices for a conversation item: top or bottom.
 */
using UnityEngine;

public enum ConversationItemOrder {
	Top,
	Bottom
};
