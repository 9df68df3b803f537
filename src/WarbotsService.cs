/*
 * Requests the player's warbots, their info records and their empty slot count, and buys warbot
 * slots, over the server connection. Each public method stores a callback and sends an extension
 * request with an empty parameter object. HandleResponse routes each reply by command name to a
 * Process method that decodes the payload, invokes the callback and then clears it, so each
 * request is answered at most once.
 */
using System.Collections.Generic;

using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Model;


using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class WarbotsService : IResponseHandler
{
    /// <summary>
    /// Command names are "hangar" + "." + an operation name, for example "hangar.GetMyWarbots".
    /// </summary>
    private const string ServicePrefixSeparator = ".";

    private const string ServicePrefix = "hangar";

    private const string GetMyWarbotsReq = ServicePrefix + ServicePrefixSeparator + "GetMyWarbots";
    private const string GetMyWarbotsInfoReq = ServicePrefix + ServicePrefixSeparator + "GetMyWarbotsInfo";
    private const string GetMyEmptyWarbotSlotsCountReq = ServicePrefix + ServicePrefixSeparator + "GetMyEmptyWarbotSlotsCount";
    private const string BuyWarbotSlotReq = ServicePrefix + ServicePrefixSeparator + "BuyWarbotSlot";

    private const string MyWarbotsResp = ServicePrefix + ServicePrefixSeparator + "MyWarbots";
    private const string MyWarbotsInfoResp = ServicePrefix + ServicePrefixSeparator + "MyWarbotsInfo";
    private const string WarbotSlotBoughtResp = ServicePrefix + ServicePrefixSeparator + "WarbotSlotBought";
    private const string WarbotSlotBuyErrorResp = ServicePrefix + ServicePrefixSeparator + "WarbotSlotBuyError";
    private const string MyEmptyWarbotSlotsCountResp = ServicePrefix + ServicePrefixSeparator + "MyEmptyWarbotSlotsCount";

    private System.Action<List<Warbot>> _onMyWarbotsHandler;
    private System.Action<List<WarbotInfo>> _onMyWarbotsInfoHandler;
    private System.Action<int> _onWarbotSlotBought;
    private System.Action<string> _onWarbotSlotBuyError;
    private System.Action<int> _onMyEmptyWarbotSlotsCount;
    
    private readonly Connection _conn;

    public WarbotsService(Connection conn)
    {
        _conn = conn;
        // Registers the five reply names with one call each, matching the cases in HandleResponse.
        _conn.AddResponseHandler(MyWarbotsResp, this);
        _conn.AddResponseHandler(MyWarbotsInfoResp, this);
        _conn.AddResponseHandler(WarbotSlotBoughtResp, this);
        _conn.AddResponseHandler(WarbotSlotBuyErrorResp, this);
        _conn.AddResponseHandler(MyEmptyWarbotSlotsCountResp, this);
    }

    public void GetMyWarbots(System.Action<List<Warbot>> callback)
    {
        // The callback is stored after Send. A second call before the reply overwrites the first
        // callback.
        var req = new ExtensionRequest(GetMyWarbotsReq, new SFSObject());
        _conn.Send(req);
        _onMyWarbotsHandler = callback;
    }

    public void GetMyWarbotsInfo(System.Action<List<WarbotInfo>> callback)
    {
        var req = new ExtensionRequest(GetMyWarbotsInfoReq, new SFSObject());
        _conn.Send(req);
        _onMyWarbotsInfoHandler = callback;
    }

    public void HandleResponse(string cmd, object parms)
    {
        // Reply data is read by key: "info" for the warbot lists, "count" for slot numbers and
        // "type" for the purchase error.
        var o = (ISFSObject) parms;
        switch (cmd)
        {
            case MyWarbotsResp:
                    ProcessMyWarbots(o.GetSFSArray("info"));
                break;
            case MyWarbotsInfoResp:
                    ProcessMyWarbotsInfo(o.GetSFSArray("info"));
                break;
            case WarbotSlotBoughtResp:
                    ProcessWarbotSlotBought(o.GetInt("count"));
                break;
            case WarbotSlotBuyErrorResp:
                    ProcessWarbotSlotBuyError(o.GetUtfString("type"));
                break;
            case MyEmptyWarbotSlotsCountResp:
                    ProcessMyEmptyWarbotSlotsCount(o.GetInt("count"));
                break;
        }
    }

    /// <summary>
    /// Clearing the slot after the call means a repeated reply without a new request finds null and
    /// does nothing.
    /// </summary>
    private void ProcessMyEmptyWarbotSlotsCount(int slotsCount)
    {
        if (_onMyEmptyWarbotSlotsCount != null)
        {
            _onMyEmptyWarbotSlotsCount(slotsCount);
        }
        _onMyEmptyWarbotSlotsCount = null;
    }

    private void ProcessWarbotSlotBuyError(string err)
    {
        if (_onWarbotSlotBuyError != null)
        {
           _onWarbotSlotBuyError(err);
        }
        // Either purchase outcome clears both callbacks, so one BuyWarbotSlot call is settled by a
        // single reply, success or error.
        _onWarbotSlotBought = null;
        _onWarbotSlotBuyError = null;
    }

    private void ProcessWarbotSlotBought(int slotsCount)
    {
        if (_onWarbotSlotBought != null)
        {
            _onWarbotSlotBought(slotsCount);
        }
        _onWarbotSlotBought = null;
        _onWarbotSlotBuyError = null;
    }

    /// <summary>
    /// Each array element is a byte array decoded into one Warbot, keeping the order of the reply.
    /// The callback is invoked without a null check, so this relies on GetMyWarbots having set it.
    /// </summary>
    private void ProcessMyWarbots(ISFSArray info)
    {
        var ws = new List<Warbot>();
        for (int i=0; i < info.Count; i++)
        {
            var b = info.GetByteArray(i).Bytes;
            var w = WarbotTransformer.ToObject(b);
            ws.Add(w);
        }
        _onMyWarbotsHandler(ws);
        _onMyWarbotsHandler = null;
    }

    /// <summary>
    /// Same decoding as ProcessMyWarbots, using WarbotInfoTransformer, and it relies on
    /// GetMyWarbotsInfo having set the callback.
    /// </summary>
    private void ProcessMyWarbotsInfo(ISFSArray info)
    {
        var ws = new List<WarbotInfo>();
        for (int i = 0; i < info.Count; i++)
        {
            var b = info.GetByteArray(i).Bytes;
            var w = WarbotInfoTransformer.ToObject(b);
            ws.Add(w);
        }
        _onMyWarbotsInfoHandler(ws);
        _onMyWarbotsInfoHandler = null;
    }

    /// <summary>
    /// Both callbacks are stored before sending, and a new call before the reply replaces them.
    /// </summary>
    public void BuyWarbotSlot(System.Action<int> onWarbotSlotBought,
        System.Action<string> onWarbotSlotBuyError)
    {
        _onWarbotSlotBought = onWarbotSlotBought;
        _onWarbotSlotBuyError = onWarbotSlotBuyError;
        _conn.Send(new ExtensionRequest(BuyWarbotSlotReq, new SFSObject()));
    }

    public void GetMyEmptyWarbotSlotsCount(System.Action<int> onMyEmptyWarbotSlotsCount)
    {
        // Stored before sending. ProcessMyEmptyWarbotSlotsCount clears it after the first reply.
        _onMyEmptyWarbotSlotsCount = onMyEmptyWarbotSlotsCount;
        _conn.Send(new ExtensionRequest(GetMyEmptyWarbotSlotsCountReq, new SFSObject()));
    }

}
