/*
 * An event tied to a chat room; it adds the room name to the base type and to the logged text.
 */
namespace Net.Galreto.Warbots.Events
{
    public class ChatEvent : BasicEvent
    {

        /// <summary>
        /// Relies on the base parameterless constructor and sets Type itself.
        /// </summary>
        public ChatEvent(EventType type, string roomName)
        {
            Type = type;
            RoomName = roomName;
        }

        public string RoomName { get; set; }

        public override string ToString()
        {
            return base.ToString() + " room = " + RoomName;
        }
    }
}
