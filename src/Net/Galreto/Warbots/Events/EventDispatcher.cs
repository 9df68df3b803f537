/*
 * A scene-level event bus. The last EventDispatcher to Awake becomes the static Instance.
 * Listeners register callbacks, and Send calls each one in the order it was registered. On every
 * level load, listeners not flagged to survive are dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Net.Galreto.Warbots.Events
{
	public class EventDispatcher : MonoBehaviour {
		
		/// <summary>
		/// Set in Awake, so it stays null until some dispatcher has woken, and a later dispatcher
		/// replaces it.
		/// </summary>
		public static EventDispatcher Instance;
		
		private List<EventListener> listeners = new List<EventListener>();
		
		public void Awake () {
			Instance = this;
		}
		
	    public void addListener(Action<BasicEvent> listener, bool dontDestroyAtLevelLoad)
	    {
            EventListener evtListener = new EventListener();
            evtListener.listener = listener;
            evtListener.dontDestroyAtLevelLoad = dontDestroyAtLevelLoad;
            // Duplicates are allowed: a callback added twice is called twice on each Send.
            listeners.Add(evtListener);
	    }

	    public void removeListener(Action<BasicEvent> listener)
	    {
	        // Removes every registration of that callback, whatever its level-load flag.
	        listeners.RemoveAll(evtL => evtL.listener == listener);
	    }

	    public void OnLevelWasLoaded(int level)
	    {
            clearListeners();
	    }

        private void clearListeners()
        {
            listeners.RemoveAll(evtL => !evtL.dontDestroyAtLevelLoad);
        }

	    /// <summary>
	    /// Calls the listeners synchronously, in registration order, after logging the event.
	    /// </summary>
	    public void Send (BasicEvent evt) {
            Logger.Log.Info("dispatch event " + evt);
	        // Dispatch over a copy so a listener may add or remove listeners during dispatch.
	        new List<EventListener>(listeners).ForEach(evtL => evtL.listener(evt));
		}

        private class EventListener
        {
            public Action<BasicEvent> listener;
            public bool dontDestroyAtLevelLoad;
        }
	}
}
