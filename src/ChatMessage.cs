/*
 * Holds one chat line with its room, author, alliance and optional time, and compares lines by
 * value. The nullable-long constructor turns milliseconds since the Unix epoch into local time and
 * leaves Timestamp null when none is given.
 */
using System;

public class ChatMessage : IEquatable<ChatMessage>
{
	public ChatMessage()
	{

	}

	public ChatMessage(string roomId, string author, string authorAlliance,
	                   string message, long? timestamp)
	{
		RoomId = roomId;
		Author = author;
		AuthorAlliance = authorAlliance;
		Message = message;
		if (timestamp != null)
		{
			// This DateTime has unspecified kind, which ToLocalTime treats as UTC.
			var dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			Timestamp = dt.AddMilliseconds((long)timestamp).ToLocalTime();
		}
	}

	public ChatMessage(String roomId, String author, String authorAlliance,
	                   String message, DateTime dateTime)
	{
		RoomId = roomId;
		Author = author;
		AuthorAlliance = authorAlliance;
		Message = message;
		Timestamp = dateTime;
	}

	public string RoomId { get; set; }

	public string Author { get; set; }

	public string AuthorAlliance { get; set; }

	public String Message { get; set; }

	public DateTime? Timestamp { get; set; }

	public bool Equals(ChatMessage other)
	{
		if (ReferenceEquals(null, other)) return false;
		if (ReferenceEquals(this, other)) return true;
		// All five fields must match; two null timestamps compare equal.
		return string.Equals(RoomId, other.RoomId) && string.Equals(Author, other.Author) && string.Equals(AuthorAlliance, other.AuthorAlliance) && string.Equals(Message, other.Message) && Timestamp.Equals(other.Timestamp);
	}
}
