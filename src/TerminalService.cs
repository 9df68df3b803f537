/*
 * Client wrapper for mission-terminal commands. It passes itself and three response names to the
 * connection and sends requests for available mission types, one mission type, or completed
 * mission ids. It hands decoded results to callbacks stored per request kind. Mission types arrive
 * as byte arrays that MissionTypeDTOTransformer.ToObject turns into MissionTypeDTO objects. Only
 * the available-types callback is cleared after use; the other two stay set and fire again on any
 * later matching reply.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;

public class TerminalService : IResponseHandler
{
    private const string ServicePrefix = "terminal";
    private const string ServicePrefixSeparator = ".";
    private const string GetAvailableMissionTypesReq = "terminal.GetAvailableMissionTypes";
    private const string GetMissionTypeReq = "terminal.GetMissionType";
    private const string GetCompletedMissionsReq = "terminal.GetCompletedMissions";
    private const string AvailableMissionTypesResp = "terminal.AvailableMissionTypes";
    private const string MissionTypeResp = "terminal.MissionType";
    private const string CompletedMissionsResp = "terminal.CompletedMissions";


    private Connection _conn;

    private Action<List<MissionTypeDTO>> _onAvailableMissionsInfo;
    private Action<MissionTypeDTO> _onMissionTypeReceived;
    private Action<List<string>> _onCompleteMission;

    public TerminalService(Connection conn)
    {
        _conn = conn;
        _conn.AddResponseHandler(this, AvailableMissionTypesResp, MissionTypeResp, CompletedMissionsResp);
    }

    public void HandleResponse(string cmd, object parms)
    {
        // Any parms that is not an ISFSObject throws InvalidCastException before the switch runs.
        ISFSObject p = (ISFSObject) parms;
        switch (cmd)
        {
            case AvailableMissionTypesResp:
                HandleAvailableMissionsInfo(p);
                break;

            case MissionTypeResp:
                HandleMissionTypeReceived(p);
                break;

            case CompletedMissionsResp:
                HandleCompleteMissionsReceived(p);
                break;
        }
    }

    private void HandleCompleteMissionsReceived(ISFSObject parms)
    {
        // The "missions" string array is copied in order into a new list; an empty array gives an
        // empty list passed to the callback.
        string[] missionsArray = parms.GetUtfStringArray("missions");

        List<string> missions = new List<string>();
        for (int i = 0; i < missionsArray.Length; i++)
        {
            missions.Add(missionsArray[i]);
        }
        if (_onCompleteMission != null)
        {
            _onCompleteMission(missions);
        }
    }

    private void HandleMissionTypeReceived(ISFSObject parms)
    {
        // The "missionType" entry holds serialized bytes, which are decoded here before the
        // callback runs.
        MissionTypeDTO missionType = MissionTypeDTOTransformer.ToObject(parms.GetByteArray("missionType").Bytes);
        if (_onMissionTypeReceived != null)
        {
            _onMissionTypeReceived(missionType);
        }
    }

    public void GetMissionType(string missionTypeId, Action<MissionTypeDTO> onMissionTypeReceived)
    {
        // This overwrites any earlier callback, so replies for two ids requested back to back both
        // reach the later callback.
        _onMissionTypeReceived = onMissionTypeReceived;
        ISFSObject parms = new SFSObject();
        parms.PutUtfString("missionTypeId", missionTypeId);
        _conn.SendEx(GetMissionTypeReq, parms);
        Log.Debug("GetMissionType req sent");

    }

    private void HandleAvailableMissionsInfo(ISFSObject parms)
    {
        // Every key of the reply is logged at debug level before parsing.
        foreach (string key in parms.GetKeys())
        {
            Log.Debug("key = '{0}'", key);
        }

        ISFSArray array = parms.GetSFSArray("missionTypes");

        List<MissionTypeDTO> missions = new List<MissionTypeDTO>();
        for (int i = 0; i < array.Count; i++)
        {
            // Each array element is a byte array decoded into one DTO, and the list keeps the
            // server's order.
            MissionTypeDTO missionType = MissionTypeDTOTransformer.ToObject(array.GetByteArray(i).Bytes);
            missions.Add(missionType);
        }

        if (_onAvailableMissionsInfo != null)
        {
            _onAvailableMissionsInfo(missions);
            // The callback is cleared after one delivery, so a repeated reply without a new
            // request is parsed but not delivered.
            _onAvailableMissionsInfo = null;
        }
    }

    public void GetAvailableMissionTypes(Action<List<MissionTypeDTO>> callback)
    {
        _onAvailableMissionsInfo = callback;
        ISFSObject parms = new SFSObject();
        // The request sets all three category flags (farm, story and PvP) to true.
        parms.PutBool("showFarmMissions", true);
        parms.PutBool("showStoryMissions", true);
        parms.PutBool("showPvpMissions", true);
        // The ExtensionRequest is built here and given to Send, whereas the other requests go
        // through SendEx.
        _conn.Send(new ExtensionRequest(GetAvailableMissionTypesReq, parms));
        Log.Debug("GetAvailableMissionTypes request sent");
    }

    public void GetCompletedMissions(Action<List<string>> actionCompletedMission)
    {
        // The callback is stored before sending so that it is already set when the reply arrives.
        _onCompleteMission = actionCompletedMission;
        _conn.SendEx(GetCompletedMissionsReq);
    }
}
