/*
 * Holds an action together with a type and an event id, and gives each instance its own id from a
 * static counter. reset clears those three fields but keeps the id, so an instance can be reused.
 */
using System;
using UnityEngine;
using Net.Galreto.Warbots;

/* receive action for id */
public class Callback
{
    public static int UNSET_HTML_EVENT_ID = -100;
    public Action<System.Object, Callback> action;
    public long mailruEventId = UNSET_HTML_EVENT_ID;
    public CallbackType type = CallbackType.UNKNOWN;

    private static long idCounter = 0;
    private long _id; 
    public long id
    {
        get
        {
            return _id;
        }
    }
    public void reset()
    {
        Net.Galreto.Warbots.Logger.Log.Debug("reset callback id=" + id);
        this.type = CallbackType.UNKNOWN;
        this.mailruEventId = UNSET_HTML_EVENT_ID;
        this.action = null;
    }

    public Callback()
    {
        _id = idCounter++;
        reset();
    }
    
}
