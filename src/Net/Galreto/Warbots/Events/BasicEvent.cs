/*
 * A base event that carries an EventType; its text form names the concrete class and the type, and
 * this is what the dispatcher logs.
 */
namespace Net.Galreto.Warbots.Events
{
    public class BasicEvent
    {
        public BasicEvent()
        {
        }

        public BasicEvent(EventType type)
        {
            Type = type;
        }

        public EventType Type { get; set; }

        public override string ToString()
        {
            return GetType().Name + " type = " + Type;
        }
    }
}
