/*
 * Sends the briefing's start-mission and last-impact-set requests and hands the decoded replies
 * back. Each public method stores its callbacks under its request name and then sends an extension
 * request. HandleResponse is registered for the three reply names and pops the entry of the
 * matching request. A start attempt ends with either MissionStartedResp or StartMissionErrorResp,
 * and both pop the StartMission entry.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

/// <summary>
/// Starts a mission from the briefing and reads the last set of impacts taken to a briefing.
/// Each request's callbacks wait in order for its reply.
/// </summary>
public class BriefingService : IResponseHandler
{
    private const string Prefix = "briefing.";

    private const string StartMissionReq = Prefix + "StartMission";
    private const string GetLastImpactSetReq = Prefix + "GetLastImpactSet";

    private const string MissionStartedResp = Prefix + "MissionStarted";
    private const string StartMissionErrorResp = Prefix + "StartMissionError";
    private const string LastImpactSetResp = Prefix + "LastImpactSet";

    private readonly Connection _conn;
    private readonly PendingReplies _pending = new PendingReplies();

    public BriefingService(Connection conn)
    {
        _conn = conn;
        // Reply names that are not listed here never reach HandleResponse.
        _conn.AddResponseHandler(this, MissionStartedResp, StartMissionErrorResp, LastImpactSetResp);
    }

    /// <summary>
    /// restricted (may be null) gets the restrictions that keep the mission from starting.
    /// </summary>
    public void StartMission(NewMissionDTO mission, Action<CurrentMissionDTO> started, Action<List<MissionRestriction>> restricted)
    {
        ISFSObject parms = new SFSObject();
        // The whole new-mission DTO travels as one byte array, made by NewMissionDTOTransformer,
        // under the key data.
        parms.PutByteArray("data", new ByteArray(NewMissionDTOTransformer.ToArray(mission)));
        _pending.Push(StartMissionReq, started, restricted);
        _conn.Send(new ExtensionRequest(StartMissionReq, parms));
    }

    public void GetLastImpactSet(string briefName, Action<List<ImpactDTO>> done)
    {
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("briefName", briefName);
        // Only a done callback is stored, because the service handles no error reply for this
        // request.
        _pending.Push(GetLastImpactSetReq, done);
        _conn.Send(new ExtensionRequest(GetLastImpactSetReq, parms));
    }

    public void HandleResponse(string cmd, object parms)
    {
        var p = (ISFSObject)parms;
        switch (cmd)
        {
            case MissionStartedResp:
                var started = _pending.Pop(StartMissionReq).Done as Action<CurrentMissionDTO>;
                if (started != null)
                {
                    // The started mission comes back encoded the same way, as a byte array under
                    // data.
                    started(CurrentMissionDTOTransformer.ToObject(p.GetByteArray("data").Bytes));
                }
                break;
            case StartMissionErrorResp:
                var restrictions = new List<MissionRestriction>();
                // Each restriction is its own byte array. The list is built and its count logged
                // even when no callback waits for it.
                ISFSArray array = p.GetSFSArray("restrictions");
                for (int i = 0; i < array.Count; i++)
                {
                    restrictions.Add(MissionRestrictionTransformer.ToObject(array.GetByteArray(i).Bytes));
                }
                Log.Warn("mission not started, {0} restriction(s)", restrictions.Count);
                // When restricted is null, or of another type, as gives null and the restrictions
                // are dropped.
                var restricted = _pending.Pop(StartMissionReq).Error as Action<List<MissionRestriction>>;
                if (restricted != null)
                {
                    restricted(restrictions);
                }
                break;
            case LastImpactSetResp:
                var impacts = new List<ImpactDTO>();
                // An empty impacts array hands done an empty list, not null.
                ISFSArray set = p.GetSFSArray("impacts");
                for (int i = 0; i < set.Count; i++)
                {
                    impacts.Add(ImpactDTOTransformer.ToObject(set.GetByteArray(i).Bytes));
                }
                var done = _pending.Pop(GetLastImpactSetReq).Done as Action<List<ImpactDTO>>;
                if (done != null)
                {
                    done(impacts);
                }
                break;
        }
    }
}
