/*
 * Exchanges "pvp." commands with the game server over a shared Connection. The constructor
 * registers the instance for seven response names, and HandleResponse routes each incoming command
 * to a parser. Each parser reads fields from the SFSObject payload and invokes a public Action
 * field if one is assigned. The outgoing methods build small SFSObject payloads and send them:
 * accepting or rejecting an invite, starting or aborting a battle search, and querying PvP state.
 * FindBattle writes its two callbacks into the same public fields that the later findBattleDone
 * and findBattleError responses read, so a second search replaces the first search's receivers.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using UnityEngine;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Sfs2X.Util;
using Net.Galreto.Warbots.Server;


public class PvPService :  IResponseHandler
	{
		/// <summary>
		/// Set once in the constructor; used both to register this handler and to send every
		/// request.
		/// </summary>
		Connection _conn;
		
		#region onResponseHandler

		/// <summary>
		/// Every command name below is built from this prefix, and responses are matched by exact
		/// full-string comparison against these constants.
		/// </summary>
		private const String ServicePrefix = "pvp.";
		
		// Requests
		private const String FindBattleReq = ServicePrefix + "findBattle";
		private const String SearchAbortedReq = ServicePrefix + "searchAborted";
		private const String AcceptReq = ServicePrefix + "accept";
		private const String RejectReq = ServicePrefix + "reject";
		private const String getPvPStateReq = ServicePrefix + "getPvPState";
		
		// Responses
		private const String InviteResp = ServicePrefix + "invite";
		private const String BattleStartedResp = ServicePrefix + "battleStarted";
		private const String AcceptedResp = ServicePrefix + "accepted";
		private const String BattleRejectedResp = ServicePrefix + "battleRejected";
		private const String pvpStateResp = ServicePrefix + "pvpState";
		private const string findBattleError = ServicePrefix + "findBattleError";
		private const string findBattleAcept = ServicePrefix + "findBattleDone";
		
		// Callbacks

		public Action<InviteToParty> OnAddNewParty;
		/// <summary>
		/// Callbacks are plain public fields that callers assign directly; every parser checks for
		/// null first, so an unassigned callback means the parsed data is only logged or dropped.
		/// </summary>
		public Action<Int64,MissionTypeDTO> OnBattleStarted;
		public Action<List<PvPState>> OnPvPStateResponde;
		public Action<String> OnFindBattleError;
		public Action OnFindBatleAcept;
		#endregion

		
		#region Implementation of IService


		/// <summary>
		/// Becomes true only after Init is called; the constructor does not set it, and readiness
		/// to send is reported separately by IsReadyForWork.
		/// </summary>
		public bool Inited {  get { return _inited;}}
		
		 public void Init()
		{
			_inited = true;
		}
		/// <summary>
		/// Only the response names are registered here; the request names are used only as outgoing
		/// commands.
		/// </summary>
		public PvPService(Connection conn)
		{
			this._conn = conn;		
			_conn.AddResponseHandler(InviteResp, this);
			_conn.AddResponseHandler(BattleStartedResp, this);
			_conn.AddResponseHandler(AcceptedResp, this);
			_conn.AddResponseHandler(BattleRejectedResp, this);
			_conn.AddResponseHandler(pvpStateResp, this);
			_conn.AddResponseHandler(findBattleError, this);
			_conn.AddResponseHandler(findBattleAcept, this);
		}
		

		/// <summary>
		/// Checks the response names in a fixed order, dispatches on the first match and returns;
		/// an unmatched command does nothing. Because of the "as" cast, a payload that is not an
		/// ISFSObject reaches the parser as null.
		/// </summary>
		public void HandleResponse(string cmd, object parms)
		{
			ISFSObject sfsObject = parms as ISFSObject;

			if (cmd.Equals(InviteResp))
			{
                InviteResponde(sfsObject);
				return;
			}

			if (cmd.Equals(BattleStartedResp))
			{
				 BattleStarResponde(sfsObject);
				return;
			}

			if (cmd.Equals(AcceptedResp))
			{
                 AcceptedResponde(sfsObject);
				return;
			}

			if (cmd.Equals(BattleRejectedResp))
			{
		 BattleRejectedResponde(sfsObject);
				return;
			}
			
			if (cmd.Equals(pvpStateResp))
			{
				 PvpStateResponde(sfsObject);
				return;
			}
			if (cmd.Equals(findBattleError))
			{
				 FindPvPErrorResponde(sfsObject);
				return;
			}
			if (cmd.Equals(findBattleAcept))
			{
				 FindPvPAceptResponde(sfsObject);
				return;
			}
		}

		/// <summary>
		/// The payload is not read; the response serves only as a signal.
		/// </summary>
		private void FindPvPAceptResponde(ISFSObject sfsObject)
		{
			if (OnFindBatleAcept != null)
			{
				OnFindBatleAcept();
			}
		}

		private void FindPvPErrorResponde(ISFSObject sfsObject)
		{

			if (OnFindBattleError != null)
			{
				 OnFindBattleError(sfsObject.GetUtfString("error_type"));
			}
		}

		/// <summary>
		/// Each element of "states" is a separate byte array decoded by PvPStateTransformer, and
		/// list order follows array order. An empty array still delivers an empty list to the
		/// callback.
		/// </summary>
		public void PvpStateResponde(ISFSObject obj)
		{
			 Log.Debug("PVP STATE RESPONDE");
			List<PvPState> list = new List<PvPState>();
			ISFSArray array = obj.GetSFSArray("states");
			for (int i = 0; i < array.Count; i++)
			{
				Byte[] buf = array.GetByteArray(i).Bytes;
				PvPState result = PvPStateTransformer.ToObject(buf);
				list.Add(result);
			}

			foreach (var VARIABLE in list)
			{
				Log.Debug("mode := " + VARIABLE.Mode);
				foreach(var bot in VARIABLE.Bots)
				{

					Debug.Log("bots := " + bot.BotName + " accountId := " + bot.OwnerAccountId);
				}
				// Impacts can be null on a decoded state, so it is checked before iterating.
				if (VARIABLE.Impacts != null)
				{
					foreach (var bot in VARIABLE.Impacts)
					{
						Log.Debug("bots := " + bot.ImpactId);
					}
				}
			}
			if (OnPvPStateResponde != null)
			{
				OnPvPStateResponde(list);
			}
		}

		/// <summary>
		/// Only logs; no callback is exposed for this response.
		/// </summary>
		public void BattleRejectedResponde(ISFSObject obj)
		{
			Log.Info(BattleRejectedResp + " responde get");
		}

		public void AcceptedResponde(ISFSObject obj)
		{
			Log.Info(AcceptedResp + " responde get");
		}

		public void BattleStarResponde(ISFSObject obj)
		{
			Log.Info(BattleStartedResp + " responde get");
			Int64 missionId =  obj.GetLong("missionId");
			MissionTypeDTO type = MissionTypeDTOTransformer.ToObject(obj.GetByteArray("missionType").Bytes);

			if (OnBattleStarted != null)
			{
				OnBattleStarted(missionId, type);
			}
		}

		public void InviteResponde(ISFSObject obj)
		{
			Log.Info(InviteResp + " responde get");
			 InviteToParty party = new InviteToParty();
			party.GroupId = obj.GetLong("groupId");
			party.Type = obj.GetByte("type");
			party.Mode = obj.GetByte("mode");
			party.IsInit = true;
			// The payload offset is added to the client's server time, and the timeout is added to
			// that sum: for example, countdownStarted 5 with ServerTime 1000 gives TimeStarted
			// 1005, and a timeout of 30 gives TimeOut 1035.
			party.TimeStarted = obj.GetLong("countdownStarted") + PlayerContext.ServerTime;
			party.TimeOut = party.TimeStarted + obj.GetLong("timeout");
			if (OnAddNewParty != null)
			{
				OnAddNewParty(party);
			}
		}
		
		/// <summary>
		/// The server identifies the invite only by its group id.
		/// </summary>
		public void Accept(InviteToParty party)
		{
			ISFSObject obj = new SFSObject();
		 obj.PutLong("groupId", party.GroupId);
			_conn.SendEx(AcceptReq,obj);
			Log.Info(AcceptReq + " request send");
		}
		
		public void Reject(InviteToParty party)
		{
			ISFSObject sfssobject = new SFSObject();
			sfssobject.PutLong("groupId", party.GroupId);
			_conn.SendEx(RejectReq, sfssobject);
			Log.Info(RejectReq + " request send");
			
		}
		
		public void RejectFindBattle()
		{
			_conn.SendEx(SearchAbortedReq);
			Log.Info(SearchAbortedReq + " request send");
		}

		/// <summary>
		/// Assigning the callbacks before sending ensures they are in place whenever the search
		/// response arrives.
		/// </summary>
		public void FindBattle(NewPvPDTO newPvPDto, Action<string> actionBattleFindError, Action actionBatleFind)
		{
			OnFindBatleAcept = actionBatleFind;
			OnFindBattleError = actionBattleFindError;
			ISFSObject obj = new SFSObject();
			obj.PutByteArray("data", new ByteArray(NewPvPDTOTransformer.ToArray(newPvPDto))); // массив ботов который пойдет на поиск битвы для создания группы
			_conn.SendEx(FindBattleReq, obj);
			Log.Info(FindBattleReq + " request send");
		}

		public void GetPvPState()
		{
			_conn.SendEx(getPvPStateReq);
			Log.Info(getPvPStateReq + " request send");
		}
		#endregion
	
        bool _inited;
        /// <summary>
        /// Depends only on the live connection and login state, not on Init.
        /// </summary>
        public bool IsReadyForWork 
        {
            get { return _conn.IsConnected && _conn.IsLogined; }
        }

	}
