/*
 * Fetches the player's missions from the server and turns the reply into a list of MissionViewInfo
 * rows for one waiting callback. GetMissions stores the callback and sends the request. The
 * connection later routes the reply command to HandleResponse, which passes it to
 * HandleMissionsResp. Current missions are added first, each with a status taken from the matching
 * additional-info entry, and finished missions follow. The callback gets the rows plus three
 * resource counts and is then cleared, so a reply that arrives with no stored callback is parsed
 * and dropped.
 */
using System;
using System.Collections.Generic;

using Sfs2X.Entities.Data;
using Sfs2X.Requests;

using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server.Connection;

namespace Net.Galreto.Warbots.Server.Service
{
    public class MissionsViewerService :  IResponseHandler
	{
        /// <summary>
        /// The names are joined as prefix, separator and name, so GetMissionsReq is
        /// "mission.GetMissions" and MissionsResp is "mission.Missions"; the reply name must match
        /// what the server sends, because the constructor registers exactly that string.
        /// </summary>
        private const string ServicePrefixSeparator = ".";
        // служебные данные для идентификации ответа 
        private const string ServicePrefix = "mission";
        // request commands
        private const string GetMissionsReq = ServicePrefix + ServicePrefixSeparator + "GetMissions";
        // response commands
        private const string MissionsResp = ServicePrefix + ServicePrefixSeparator + "Missions";

        private Connection.Connection _conn;
        public MissionsViewerService(Connection.Connection conn)
        {
            _conn = conn;
            // Registration makes the connection call HandleResponse for every "mission.Missions"
            // reply, including ones this instance did not request.
            _conn.AddResponseHandler(MissionsResp, this);
        }
        /// <summary>
        /// Single slot: calling GetMissions again before the reply replaces the first callback, so
        /// only the latest caller is notified.
        /// </summary>
        Action<List<MissionViewInfo>, long, long, long> _onMissions;

        public void HandleResponse(string cmd, object parms)
        {
            // This is a direct cast, so a payload that is not an ISFSObject throws
            // InvalidCastException here, before the command name is checked.
            ISFSObject param = (ISFSObject)parms;
            if (cmd.Equals(MissionsResp))
            {
                HandleMissionsResp(param);
            }
        }

        public void GetMissions(int count, Action<List<MissionViewInfo>, long, long, long> onMissions)
        {
            _onMissions = onMissions;
            ISFSObject arg1 = new SFSObject();

            // The count argument travels to the server under the key "lastCount".
            arg1.PutInt("lastCount", count);

            _conn.Send(new ExtensionRequest(GetMissionsReq, arg1));
            Log.Debug("GetMissions request sent");
        }

        void HandleMissionsResp(ISFSObject obj)
        {
            Log.Debug("handle Missions response");
			ISFSArray cmis = obj.GetSFSArray("currentMissions");
			ISFSArray fmis = obj.GetSFSArray("finishedMissions");
            // Only this array is null-checked below; when it is absent, every current mission
            // keeps closed = false.
            ISFSArray addmis = obj.GetSFSArray("additionalMissionInfo");
			long gasCount = obj.GetLong("gasCount");
			long oreCount = obj.GetLong("oreCount");
			long nanoBotsCounts = obj.GetLong("nanoBotsCount");

            List<MissionViewInfo> ret = new List<MissionViewInfo>();
            for (int i = 0; i < cmis.Size(); i++)
            {
                CurrentMissionDTO m = CurrentMissionDTOTransformer.ToObject(cmis.GetByteArray(i).Bytes);
                // additional info about mission
                bool closed = false;
                if (addmis != null)
                {
                    // Every entry is scanned without breaking early, so if two entries share a
                    // mission id the last one decides. Example: entries {mid 5, closed true} and
                    // {mid 5, closed false} leave closed = false.
                    for (int j = 0; j < addmis.Size(); j++)
                    {
                        long mid = addmis.GetSFSObject(j).GetLong("mid");
                        if(m.MissionId == mid)
                        {
                            closed = addmis.GetSFSObject(j).GetBool("closed");
                        }
                    }
                }
				// closed = true maps to NOT_COMPLETED and false maps to ONLINE; MissionStarTime is
				// filled from MissionLeftTime here, not from a start timestamp.
				ret.Add(new MissionViewInfo {
					StatusMission = closed ?
						MissionViewInfo.missionCompletedEnum.NOT_COMPLETED :
						MissionViewInfo.missionCompletedEnum.ONLINE,
					LiveWarbotsCount = m.LiveWarbotsCount,
					MissionType = m.MissionTypeKind,
					MissionId = m.MissionId,
					MissionRate = m.MissionRate,
                    MissionTypeId = m.MissionTypeId,
					WarbotsCount = m.StartWarbotsCount,
					Duration = m.MissionDuration,
					MissionStarTime = m.MissionLeftTime
				});
            }

            // Finished missions are appended after all current missions, so the list order is
            // current first, then finished, each in server array order.
            for (int i = 0; i < fmis.Size(); i++)
            {
                FinishedMissionDTO m = FinishedMissionDTOTransformer.ToObject(
				                       fmis.GetByteArray(i).Bytes);

                // Completed true gives COMPLETED, otherwise FAIL; finished rows leave MissionType
                // at its default because the DTO value is not copied.
                MissionViewInfo.missionCompletedEnum status = m.Completed ? 
					MissionViewInfo.missionCompletedEnum.COMPLETED :
					MissionViewInfo.missionCompletedEnum.FAIL;

				ret.Add(new MissionViewInfo {
					StatusMission = status,
					LiveWarbotsCount = m.WarbotsSurvived,
					WarbotsCount = m.WarbotsStart,
					MissionId = m.MissionId,
                    MissionTypeId = m.MissionTypeId,
					MissionRate = m.MissionRate,
					Duration = m.Duration,
					MissionStarTime = m.StartTimestamp
				});
            }

            // The counts are passed as ore, gas, nano-bots, which differs from the order they were
            // read in; the slot is cleared after the call so one request yields one callback.
            if (_onMissions != null) { _onMissions(ret, oreCount, gasCount, nanoBotsCounts); _onMissions = null; }
        }
	}
}
