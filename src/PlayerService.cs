/*
 * Requests the player's account info and daily-bonus day from the server and hands each reply to
 * the callback that the matching request method stored. GetInfo or GetDayDailyBonus stores a
 * callback and sends a request. The connection then routes the matching response name to
 * HandleResponse, which decodes the reply and invokes that callback. Only one callback of each
 * kind is held, so a second request made before the reply arrives replaces the first.
 */
using System;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Logger;
using Sfs2X.Entities.Data;
using UnityEngine;

public class PlayerService : IResponseHandler {
	private const string Prefix = "player.";
	private const string GetInfoReq = Prefix + "GetInfo";
    private const string GetGetDailyBonusInfoReq = Prefix + "GetDailyBonusInfo";
	private const string InfoResp = Prefix + "Info";
    private const string DailyBonusInfo = Prefix + "DailyBonusInfo";

	private Action<WarbotAccountDTO, long> _onInfoReceived;
    private Action<int> _OnDailyBonus;
	private Connection _conn;

	public PlayerService(Connection conn)
	{
		_conn = conn;
		// Only these two response names are routed here; HandleResponse ignores any other name it
		// receives.
		conn.AddResponseHandler(InfoResp, this);
        conn.AddResponseHandler(DailyBonusInfo, this);
    }

    public void HandleResponse(string cmd, object parms)
    {
        var obj = (SFSObject)parms;
        switch (cmd)
        {
            case InfoResp:
                ProcessInfoResp(obj);
                break;
            case DailyBonusInfo:
                ProcessDailyBonusInfoResp(obj);
                break;
        }
    }

    private void ProcessDailyBonusInfoResp(ISFSObject sfsObject)
    {
        int dayNumber = sfsObject.GetInt("dayNumber");

        if (this._OnDailyBonus != null) _OnDailyBonus.Invoke(dayNumber);
    }

    private void ProcessInfoResp(ISFSObject obj)
	{
		var info = WarbotAccountDTOTransformer.ToObject(obj.GetByteArray("info").Bytes);
		
		// The value 770 is used whenever the reply carries no maxNanoBots key.
		var maxNanoBots = (long)770;
		if (obj.ContainsKey("maxNanoBots"))
		{
			maxNanoBots = obj.GetLong("maxNanoBots");
		}
        if (_onInfoReceived != null)
        {
            _onInfoReceived(info,maxNanoBots);
            // The info callback is cleared after one call, so each GetInfo callback runs at most
            // once, while the daily-bonus callback stays set for any later replies.
            _onInfoReceived = null;
        }
    }
    public void GetDayDailyBonus(Action<int> action)
    {
        _OnDailyBonus = action;
        _conn.SendEx(GetGetDailyBonusInfoReq);
        Debug.Log("GetGetDailyBonusInfoReq request sent");
       
    }
	public void GetInfo(Action<WarbotAccountDTO, long> onInfoReceived)
	{
		_onInfoReceived = onInfoReceived;
		_conn.SendEx(GetInfoReq);
        Debug.Log("GetInfo request sent");
  }
}
