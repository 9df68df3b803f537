using System.Collections.Generic;
using UnityEngine;

namespace Net.Galreto.Warbots.Events
{
	/// <summary>
	/// Sends the configured event types at each lifecycle point and on click.
	/// </summary>
	public class EventSource : MonoBehaviour {
		
		public List<EventType> AwakeEvents = new List<EventType>();
		public List<EventType> StartEvents = new List<EventType>();
		public List<EventType> OnClickEvents = new List<EventType>();
        public List<EventType> OnDestroyEvents = new List<EventType>();

        private bool awakeEventsPending;

        private void Awake()
	    {
            // Awake may run before the dispatcher's own Awake, when Instance is still unset.
            // In that case the awake events are held and sent at Start.
            if (EventDispatcher.Instance == null)
            {
                awakeEventsPending = true;
                return;
            }
            send(AwakeEvents);
        }

	    private void Start () {
	        if (awakeEventsPending)
	        {
	            awakeEventsPending = false;
	            send(AwakeEvents);
	        }
	        send(StartEvents);
	    }

        private void OnClick()
        {
            send(OnClickEvents);
        }

        private void OnDestroy()
        {
            send(OnDestroyEvents);
        }
        
	    /// <summary>
	    /// Each type becomes a new plain BasicEvent, so no extra data travels with it.
	    /// </summary>
	    private void send(List<EventType> events)
	    {
	        events.ForEach(evt => { EventDispatcher.Instance.Send(new BasicEvent(evt)); });
	    }
    }
}
