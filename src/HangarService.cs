/*
 * Sends hangar requests over the Connection and routes each reply back to the caller's callback.
 * Request stores the done and error delegates under the request name before sending.
 * HandleResponse maps each reply name to its request name, pops that entry, decodes the payload
 * and casts the stored delegate to the type the reply expects. Every robot decoded from a reply is
 * recorded through StaticPropertiesItem.RememberWarbot. Create and rename have separate success
 * and error replies, and both pop the same pending entry.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// The player's robots in the hangar. Each request's callbacks wait in order for its reply.
/// </summary>
public class HangarService : IResponseHandler
{
    /// <summary>
    /// Request names go to the server. The response names further down are what the constructor
    /// registers.
    /// </summary>
    private const string Prefix = "hangar.";

    private const string GetStaticPropertiesReq = Prefix + "GetStaticProperties";
    private const string GetHangarInfoReq = Prefix + "GetHangarInfo";
    private const string GetMyWarbotsReq = Prefix + "GetMyWarbots";
    private const string GetMyWarbotsInfoReq = Prefix + "GetMyWarbotsInfo";
    private const string GetMyEmptyWarbotSlotsCountReq = Prefix + "GetMyEmptyWarbotSlotsCount";
    private const string GetWarbotReq = Prefix + "GetWarbot";
    private const string GetWarbotInfoReq = Prefix + "GetWarbotInfo";
    private const string CreateWarbotReq = Prefix + "CreateWarbot";
    private const string RenameWarbotReq = Prefix + "RenameWarbot";

    private const string StaticPropertiesResp = Prefix + "StaticProperties";
    private const string HangarInfoResp = Prefix + "HangarInfo";
    private const string MyWarbotsResp = Prefix + "MyWarbots";
    private const string MyWarbotsInfoResp = Prefix + "MyWarbotsInfo";
    private const string MyEmptyWarbotSlotsCountResp = Prefix + "MyEmptyWarbotSlotsCount";
    private const string WarbotResp = Prefix + "Warbot";
    private const string WarbotInfoResp = Prefix + "WarbotInfo";
    private const string WarbotCreatedResp = Prefix + "WarbotCreated";
    private const string CreateWarbotErrorResp = Prefix + "CreateWarbotError";
    private const string WarbotRenamedResp = Prefix + "WarbotRenamed";
    private const string RenameWarbotErrorResp = Prefix + "RenameWarbotError";

    private readonly Connection _conn;
    /// <summary>
    /// Holds the done and error delegates of sent requests, keyed by request name, until a reply
    /// pops them.
    /// </summary>
    private readonly PendingReplies _pending = new PendingReplies();

    public HangarService(Connection conn)
    {
        _conn = conn;
        // A reply name left out of this call would never reach HandleResponse.
        _conn.AddResponseHandler(this, StaticPropertiesResp, HangarInfoResp, MyWarbotsResp, MyWarbotsInfoResp,
            MyEmptyWarbotSlotsCountResp, WarbotResp, WarbotInfoResp, WarbotCreatedResp, CreateWarbotErrorResp,
            WarbotRenamedResp, RenameWarbotErrorResp);
    }

    /// <summary>
    /// Drops every callback still waiting. Nothing is sent to the server.
    /// </summary>
    public void Clear()
    {
        _pending.Clear();
    }

    public void GetStaticProperties(Action done)
    {
        Request(GetStaticPropertiesReq, new SFSObject(), done);
    }

    /// <summary>
    /// All three values come from one HangarInfo reply: the "slots" int and two decoded arrays.
    /// </summary>
    public void GetHangarInfo(Action<int, List<Warbot>, List<WarbotInfo>> done)
    {
        Request(GetHangarInfoReq, new SFSObject(), done);
    }

    public void GetWarbots(Action<List<Warbot>> done)
    {
        Request(GetMyWarbotsReq, new SFSObject(), done);
    }

    public void GetWarbotsInfo(Action<List<WarbotInfo>> done)
    {
        Request(GetMyWarbotsInfoReq, new SFSObject(), done);
    }

    public void GetEmptyWarbotSlotsCount(Action<int> done)
    {
        Request(GetMyEmptyWarbotSlotsCountReq, new SFSObject(), done);
    }

    public void GetWarbot(string warbotName, Action<Warbot> done)
    {
        Request(GetWarbotReq, Named("warbotName", warbotName), done);
    }

    public void GetWarbotInfo(string warbotName, Action<WarbotInfo> done)
    {
        Request(GetWarbotInfoReq, Named("warbotName", warbotName), done);
    }

    public void CreateWarbot(string warbotName, Action<string> done, Action<string> error)
    {
        // Both callbacks are stored under CreateWarbotReq. Whichever of WarbotCreated or
        // CreateWarbotError arrives pops that entry and calls done with the name or error with the
        // type.
        Request(CreateWarbotReq, Named("warbotName", warbotName), done, error);
    }

    public void RenameWarbot(string oldName, string newName, Action<string> done, Action<string> error)
    {
        // Both names travel in one parameter object, under "oldName" and "newName".
        ISFSObject parms = Named("oldName", oldName);
        parms.PutUtfString("newName", newName);
        Request(RenameWarbotReq, parms, done, error);
    }

    public void HandleResponse(string cmd, object parms)
    {
        // A payload that is not an ISFSObject makes this cast throw before any entry is popped.
        var p = (ISFSObject)parms;
        switch (cmd)
        {
            case StaticPropertiesResp:
                // The static properties are loaded before the callback runs, so the callback
                // already sees them.
                StaticPropertiesItem.Load(p);
                Invoke(_pending.Pop(GetStaticPropertiesReq).Done as Action);
                break;
            case HangarInfoResp:
                // `as` yields null when the stored delegate has another type. The arrays are then
                // not decoded, so their robots are not remembered either.
                var onInfo = _pending.Pop(GetHangarInfoReq).Done as Action<int, List<Warbot>, List<WarbotInfo>>;
                if (onInfo != null)
                {
                    onInfo(p.GetInt("slots"), Warbots(p.GetSFSArray("warbots")), WarbotInfos(p.GetSFSArray("warbotsInfo")));
                }
                break;
            case MyWarbotsResp:
                var onWarbots = _pending.Pop(GetMyWarbotsReq).Done as Action<List<Warbot>>;
                if (onWarbots != null)
                {
                    onWarbots(Warbots(p.GetSFSArray("info")));
                }
                break;
            case MyWarbotsInfoResp:
                var onInfos = _pending.Pop(GetMyWarbotsInfoReq).Done as Action<List<WarbotInfo>>;
                if (onInfos != null)
                {
                    onInfos(WarbotInfos(p.GetSFSArray("info")));
                }
                break;
            case MyEmptyWarbotSlotsCountResp:
                var onCount = _pending.Pop(GetMyEmptyWarbotSlotsCountReq).Done as Action<int>;
                if (onCount != null)
                {
                    onCount(p.GetInt("count"));
                }
                break;
            case WarbotResp:
                var onWarbot = _pending.Pop(GetWarbotReq).Done as Action<Warbot>;
                if (onWarbot != null)
                {
                    // A single robot is remembered just like those in lists.
                    onWarbot(Remember(WarbotTransformer.ToObject(p.GetByteArray("warbot").Bytes)));
                }
                break;
            case WarbotInfoResp:
                var onWarbotInfo = _pending.Pop(GetWarbotInfoReq).Done as Action<WarbotInfo>;
                if (onWarbotInfo != null)
                {
                    // WarbotInfo values are not remembered; only Warbot objects are.
                    onWarbotInfo(WarbotInfoTransformer.ToObject(p.GetByteArray("info").Bytes));
                }
                break;
            case WarbotCreatedResp:
                Invoke(_pending.Pop(CreateWarbotReq).Done as Action<string>, p.GetUtfString("warbotName"));
                break;
            case CreateWarbotErrorResp:
                // The error type is logged even when no error callback was given.
                Log.Warn("create warbot error: {0}", p.GetUtfString("type"));
                Invoke(_pending.Pop(CreateWarbotReq).Error as Action<string>, p.GetUtfString("type"));
                break;
            case WarbotRenamedResp:
                Invoke(_pending.Pop(RenameWarbotReq).Done as Action<string>, p.GetUtfString("warbotName"));
                break;
            case RenameWarbotErrorResp:
                Log.Warn("rename warbot error: {0}", p.GetUtfString("type"));
                Invoke(_pending.Pop(RenameWarbotReq).Error as Action<string>, p.GetUtfString("type"));
                break;
        }
    }

    private void Request(string cmd, ISFSObject parms, Delegate done, Delegate error = null)
    {
        // The callbacks are stored before the send, so the entry is in place by the time the reply
        // is handled.
        _pending.Push(cmd, done, error);
        _conn.Send(new ExtensionRequest(cmd, parms));
    }

    /// <summary>
    /// Builds a fresh parameter object holding one UTF string.
    /// </summary>
    private static ISFSObject Named(string key, string value)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString(key, value);
        return parms;
    }

    /// <summary>
    /// The Invoke overloads skip a null delegate, which covers both a missing callback and a failed
    /// `as` cast.
    /// </summary>
    private static void Invoke(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    private static void Invoke(Action<string> action, string value)
    {
        if (action != null)
        {
            action(value);
        }
    }

    /// <summary>
    /// Decodes each byte-array element into a Warbot, in array order, and remembers each one. An
    /// empty array gives an empty list.
    /// </summary>
    private static List<Warbot> Warbots(ISFSArray array)
    {
        var list = new List<Warbot>();
        for (int i = 0; i < array.Count; i++)
        {
            list.Add(Remember(WarbotTransformer.ToObject(array.GetByteArray(i).Bytes)));
        }
        return list;
    }

    // Each robot received is kept for StaticPropertiesItem.GetTexLevelWarbot.
    private static Warbot Remember(Warbot warbot)
    {
        StaticPropertiesItem.RememberWarbot(warbot);
        return warbot;
    }

    /// <summary>
    /// Same loop as Warbots, but nothing is recorded.
    /// </summary>
    private static List<WarbotInfo> WarbotInfos(ISFSArray array)
    {
        var list = new List<WarbotInfo>();
        for (int i = 0; i < array.Count; i++)
        {
            list.Add(WarbotInfoTransformer.ToObject(array.GetByteArray(i).Bytes));
        }
        return list;
    }
}
