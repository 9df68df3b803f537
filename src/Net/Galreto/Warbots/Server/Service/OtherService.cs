/*
 * Handles the client side of the server's "other." extension commands: server info, time and
 * version, user status, PvP rankings, online counts, gift codes, stored variables, module
 * catalogue and several test or admin actions. Each public request method stores its callback, in
 * a single field or, for user status, in a dictionary keyed by login, and then sends a request
 * through the connection. The constructor registers every reply command, so the connection calls
 * HandleResponse, which picks a private handler by command name. That handler parses the
 * ISFSObject and invokes the stored callback. Because most callbacks live in one field, a second
 * request of the same kind before the reply replaces the first caller's callback. Among the
 * single-field callbacks, only the module-info one is cleared after it runs; the others stay set
 * and fire again on any later reply of the same command.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Research;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Net.Galreto.Warbots.Server.Service
{
    public class OtherService : IResponseHandler
    {
        private const string ServicePrefix = "other.";

        #region GetUserStatus constants
        /// <summary>
        /// Request names are sent as they are; each must match a command the server extension
        /// accepts.
        /// </summary>
        private const string GetUserStatusReq = "other.GetUserStatus";
        #endregion


        #region Common
        private const string GetServerTimeReq = "other.GetServerTime";

        private const string GetAddAllModulesReq = "other.AddAllModules";
        private const string GetCreateOneWarbotReq = "other.AddOneWarbot";
        private const string GetRemoveMyAccountReq = "other.RemoveMyAccount";
        private const string GetToggleForceResearchReq = "other.ToggleForceResearch";
        private const string GetAddResourcesReq = "other.AddResources";
        private const string ToggleTestMissionsArtifactReq = "other.ToggleTestMissionsArtifact";
        private const string GetServerVersionReq = "other.GetServerVersion";
        private const string GetAllModulesInfoReq = "other.GetAllModulesInfo";
        private const string GetNearPvPReq = "other.GetNearPvP";
        private const string UserActiveReq = "other.UserActive";
        private const string RepairAllWarbotsReq = "other.RepairAllWarbots";
        private const string GetOnlinePlayersReq = "other.GetOnlinePlayers";
        private const string ProcessGiftCodeReq = "other.ProcessGiftCode";
        private const string SendLogReq = "other.Log";
        private const string DefineVariableReq = "other.DefineVariable";
        private const string GetVariableReq = "other.GetVariable";
        private const string GetServerInfoReq = "other.GetServerInfo";
        #endregion


        /// <summary>
        /// Each reply name below is registered in the constructor and compared in HandleResponse,
        /// so a renamed reply has to change in both places through its constant.
        /// </summary>
        private const string UserStatusResp = "other.UserStatus";

        private const string ServerTimeResp = "other.ServerTime";

        private const string ModulesInfoResp = "other.ModulesInfo";

        private const string ServerVersionResp = "other.ServerVersion";

        private const string NearPvPAccountsResp = "other.NearPvPAccounts";

        private const string OnlinePlayersResp = "other.OnlinePlayers";

        private const string ProcessGiftCodeDoneResp = "other.ProcessGiftCodeDone";

        private const string ProcessGiftCodeErrorResp = "other.ProcessGiftCodeError";

        private const string VariableDefinedResp = "other.VariableDefined";
        private const string VariableValueResp = "other.VariableValue";

        private const string ServerInfoResp = "other.ServerInfo";

        private Connection.Connection _conn;
        public OtherService(Connection.Connection conn)
        {
            _conn = conn;
            _conn.AddResponseHandler(UserStatusResp, this);
            _conn.AddResponseHandler(ServerTimeResp, this);
            _conn.AddResponseHandler(ModulesInfoResp, this);
            _conn.AddResponseHandler(ServerVersionResp, this);
            _conn.AddResponseHandler(NearPvPAccountsResp, this);
            _conn.AddResponseHandler(OnlinePlayersResp, this);
            // This reply name is written as a literal both here and in HandleResponse, and its
            // request is the literal "other.GetXXX2" in GetTopPvP; all three must stay in step.
            _conn.AddResponseHandler("other.XXX2Resp", this);
            _conn.AddResponseHandler(ProcessGiftCodeDoneResp, this);
            _conn.AddResponseHandler(ProcessGiftCodeErrorResp, this);
            _conn.AddResponseHandler(VariableDefinedResp, this);
            _conn.AddResponseHandler(VariableValueResp, this);

            _conn.AddResponseHandler(ServerInfoResp, this);
        }

        public void Start()
        {
        }

        /// <summary>
        /// The payload is converted with "as", so a non-ISFSObject payload reaches the chosen
        /// handler as null. Commands are tested one after another; a name that matches none of them
        /// is ignored.
        /// </summary>
        public void HandleResponse(string cmd, object parms)
        {
            ISFSObject param = parms as ISFSObject;
            if (cmd.Equals(UserStatusResp))
            {
                // The login is passed back so HandleUserStatus can find the listener registered
                // for that contact.
                HandleUserStatus(param.GetUtfString("userLogin"), param.GetBool("status"));
            }
            if (cmd.Equals(ServerTimeResp))
            {
                ServerTime(param.GetLong("now"));
            }
            if (cmd.Equals(ModulesInfoResp))
            {
                GetAllModuleInfoResp(param);
            }
            if (cmd.Equals(ServerVersionResp))
            {
                ServerVersion(param.GetInt("version"));
            }
            if (cmd.Equals(NearPvPAccountsResp))
            {
                NearPvPAccounts(param);
            }
            if (cmd.Equals(OnlinePlayersResp))
            {
                OnlinePlayers(param);
            }
            if (cmd.Equals("other.XXX2Resp"))
            {
                TopPvPAccounts(param);
            }
            if (cmd.Equals(ProcessGiftCodeDoneResp))
            {
                ProcessGiftCodeDone(param);
            }
            if (cmd.Equals(ProcessGiftCodeErrorResp))
            {
                ProcessGiftCodeError(param);
            }
            if (cmd.Equals(VariableDefinedResp))
            {
                VariableDefinedResponde(param);
            }
            if (cmd.Equals(VariableValueResp))
            {
                VariableValueResponde(param);
            }
            if (cmd.Equals(ServerInfoResp))
            {
                ServerInfoResponde(param);
            }
        }

        void ServerInfoResponde(ISFSObject sfsObject)
        {
            UnityEngine.Debug.Log("Server info Responde");

            // The four values are passed to the callback in the order isProduction, now, version,
            // isPrivileged, matching Action<bool, long, int, bool>.
            var isProd = sfsObject.GetBool("isProduction");
            var nowTime = sfsObject.GetLong("now");
            var version = sfsObject.GetInt("version");
            var isPrivileged = sfsObject.GetBool("isPrivileged");

            // The callback is not cleared, so every later ServerInfo reply reaches the last caller
            // of GetServerInfo.
            if (_actionServerInfo != null)
            {
                _actionServerInfo(isProd, nowTime, version, isPrivileged);
            }
        }

        void VariableValueResponde(ISFSObject sfsObject)
        {
            UnityEngine.Debug.Log("other.VariableValue responde get");
            string varName = sfsObject.GetUtfString("varName");
            // When the reply has no "varValue" key, the callback receives null for the value.
            string varValue = sfsObject.ContainsKey("varValue") ? sfsObject.GetUtfString("varValue") : null;
            if (_actionVaribleValue != null)
            {
                _actionVaribleValue(varName, varValue);
            }
        }

        void VariableDefinedResponde(ISFSObject sfsObject)
        {
            UnityEngine.Debug.Log("other.VariableDefined responde get");
            string varValue = sfsObject.ContainsKey("varValue") ? sfsObject.GetUtfString("varValue") : null;
            if (_actionVaribleDefined != null)
            {
                _actionVaribleDefined(varValue);
            }
        }

        /// <summary>
        /// Shared by the done and the error replies: on success the callback receives the string
        /// "DONE", and on failure it receives the server's error_type string, so a caller tells the
        /// two apart only by that string.
        /// </summary>
        Action<string> _actionProcessGiftCode;
        private void ProcessGiftCodeError(ISFSObject sfsObject)
        {
            if (_actionProcessGiftCode != null)
            {
                // The error text is read and logged only when a callback is waiting; otherwise the
                // reply is dropped.
                string err = sfsObject.GetUtfString("error_type");
                UnityEngine.Debug.Log("ERROR := " + err);
                _actionProcessGiftCode(err);
            }
        }

        private void ProcessGiftCodeDone(ISFSObject sfsObject)
        {
            if (_actionProcessGiftCode != null)
            {
                UnityEngine.Debug.Log("DONE");
                _actionProcessGiftCode("DONE");
            }
        }

        Action<long, long> _actionOnlinePlayers;
        private void OnlinePlayers(ISFSObject sfsObject)
        {
            Log.Debug("other.OnlinePlayers Responde");
            // The callback receives the total online count first and the count in PvP second.
            var all = sfsObject.GetLong("playersOnline");
            var pvp = sfsObject.GetLong("playersInPvP");
            if (_actionOnlinePlayers != null)
            {
                _actionOnlinePlayers(all, pvp);
            }
        }

        private void TopPvPAccounts(ISFSObject parms)
        {
            List<WarbotAccountPvPInfoDTO> ret = new List<WarbotAccountPvPInfoDTO>();

            // Reads the array stored under the key "xxx" as sent by the server.
            ISFSArray accounts = parms.GetSFSArray("xxx");

            for (int i = 0; i < accounts.Count; i++)
            {
                WarbotAccountPvPInfoDTO account = WarbotAccountPvPInfoDTOTransformer.ToObject(accounts.GetByteArray(i).Bytes);
                ret.Add(account);
                // The rank is set from the array index, overwriting any value that came from
                // deserialization, so the server's order defines the ranking. Example: the third
                // element gets position 3.
                ret[ret.Count - 1].GlobalPvPRatingPosition = i + 1;
            }

            if (_actionTopPvPAccounts != null)
            {
                _actionTopPvPAccounts(ret);
            }
        }

        public void GetTopPvP(Action<List<WarbotAccountPvPInfoDTO>> callback)
        {
            _actionTopPvPAccounts = callback;
            // The request carries no payload; the reply arrives as "other.XXX2Resp".
            _conn.SendEx("other.GetXXX2");
            Log.Info("GetXXX request send");
        }
        // PvP rating accounts
        private void NearPvPAccounts(ISFSObject sfsObject)
        {
            // Without a waiting callback the reply is not parsed at all, and the retry below
            // cannot start.
            if (_actionNearPvPAccounts == null)
            {
                return;
            }

            Log.Debug("Get Near PVE Responde");

            // The accounts are collected as before, namesake, after, but that order does not
            // survive, because the list is sorted by rank further down.
            ISFSArray namesa = sfsObject.GetSFSArray("namesake");
            ISFSArray rbefore = sfsObject.GetSFSArray("before");
            ISFSArray rafter = sfsObject.GetSFSArray("after");

            List<WarbotAccountPvPInfoDTO> list = new List<WarbotAccountPvPInfoDTO>();

            for (int i = 0; i < rbefore.Count; i ++)
            {
                byte[] acc1 = rbefore.GetByteArray(i).Bytes;
                var accountPvP1 = WarbotAccountPvPInfoDTOTransformer.ToObject(acc1);

                list.Add(accountPvP1);
            }

            for (int i = 0; i < namesa.Count; i++)
            {
                byte[] acc = namesa.GetByteArray(i).Bytes;
                var accountPvP = WarbotAccountPvPInfoDTOTransformer.ToObject(acc);

                list.Add(accountPvP);
            }

            for (int i = 0; i < rafter.Count; i++)
            {
                byte[] acc2 = rafter.GetByteArray(i).Bytes;
                var accountPvP2 = WarbotAccountPvPInfoDTOTransformer.ToObject(acc2);

                list.Add(accountPvP2);
            }

            // With fewer than seven accounts the request is sent again asking for more, and the
            // callback does not run yet. Example: 4 accounts gives count = 3 + (7 - 4) = 6. This
            // is done once; if the second reply still holds fewer than seven, the callback gets
            // the accounts that arrived.
            if (list.Count < 7 && !_nearPvPRetried)
            {
                // The flag is set before the resend so that the reply to that second request skips
                // this branch.
                _nearPvPRetried = true;
                int count = 3 + (7 - list.Count);
                // The resend uses the current player's account id from PlayerContext, not the id
                // passed to the first GetNearPvP call; Id.Value throws if that id is null.
                GetNearPvP(PlayerContext.Account.Id.Value, count, _actionNearPvPAccounts);
                return;
            }
            // Cleared only once a reply reaches the callback, so the next fresh request may retry
            // once more.
            _nearPvPRetried = false;

            // Sorts ascending by GlobalPvPRatingPosition, so the best rank (the lowest number)
            // comes first. Example: positions 12, 10, 11 become 10, 11, 12. List.Sort is not
            // stable, so accounts with equal positions may come in any order.
            list.Sort(
                (WarbotAccountPvPInfoDTO emp1, WarbotAccountPvPInfoDTO emp2) =>
                emp1.GlobalPvPRatingPosition.CompareTo(emp2.GlobalPvPRatingPosition));

            if (_actionNearPvPAccounts != null)
            {
                _actionNearPvPAccounts(list);
            }
        }

        // PvE Top
        private void TopPvEAccounts(ISFSObject sfsObject)
        {
            if (_actionTopPvEAccounts == null)
            {
                return;
            }

            Log.Debug("Get Top PVE Responde");

            ISFSArray arr = sfsObject.GetSFSArray("accounts");

            Log.Debug("Array Players : " + arr);

            List<WarbotAccountPvPInfoDTO> list = new List<WarbotAccountPvPInfoDTO>();
            for (int i = 0; i < arr.Size(); i++)
            {
                try
                {
                    byte[] acc = arr.GetByteArray(i).Bytes;
                    var accountPvP = WarbotAccountPvPInfoDTOTransformer.ToObject(acc);
                    Log.Debug("Account Name : " + accountPvP.NickName + ", len = " + acc.Length);
                    list.Add(accountPvP);

                }
                catch (Exception e)
                {
                    Log.Error("err = " + e.Message);
                    
                }
            }

            _actionTopPvEAccounts(list);

        }

        void HandleUserStatus(string userLogin, bool status)
        {
            try
            {
                // The dictionary indexer throws KeyNotFoundException for a login with no listener;
                // the catch below swallows it, so such a status reply is ignored.
                Action<string, bool> l = _statusListeners[userLogin];
                if (l != null)
                {
                    l(userLogin, status);
                    // The entry is removed after it fires, so each registered listener is called
                    // at most once.
                    _statusListeners.Remove(userLogin);
                }
                
            }
            catch (Exception)
            {
                
            }
            
        }
        /// <summary>
        /// Holds at most one listener per login, added by GetUserStatus and removed when it fires
        /// or by RemoveCheckingUserStatus.
        /// </summary>
        Dictionary<string, Action<string, bool>> _statusListeners = new Dictionary<string, Action<string, bool>>();

        public void GetUserStatus(Contact contact, Action<string, bool> action)
        {
            try
            {
                // Dictionary.Add throws ArgumentException when the login already has a listener;
                // it is swallowed, so the earlier listener is kept, the new action is never
                // stored, and the request is still sent.
                _statusListeners.Add(contact.Login, action);
            }
            catch (Exception)
            {
                
            }

            SFSObject sfsObject = new SFSObject();
            sfsObject.PutUtfString("userLogin", contact.Login);

            _conn.Send(new ExtensionRequest(GetUserStatusReq, sfsObject));
        }

        /// <summary>
        /// Called from HandleResponse with the server's "now" value; the stored callback stays set
        /// after use.
        /// </summary>
        public void ServerTime(long time)
        {
            if (_actionGetServerTime != null)
            {
                _actionGetServerTime(time);
            }
        }

        Action<long> _actionGetServerTime;
        Action<int> _actionGetServerVersion;
        Action<List<ResearchModuleInformation>> _actionGetAllModuleInfo;
        Action<List<WarbotAccountPvPInfoDTO>> _actionTopPvEAccounts;
        Action<List<WarbotAccountPvPInfoDTO>> _actionTopPvPAccounts;
        Action<List<WarbotAccountPvPInfoDTO>> _actionNearPvPAccounts;
        private bool _nearPvPRetried;
        Action<string> _actionVaribleDefined;
        Action<string, string> _actionVaribleValue;
        Action<bool, long, int, bool> _actionServerInfo;

        public void GetServerTime(Action<long> action)
        {
            _actionGetServerTime = action;

            _conn.SendEx(GetServerTimeReq);
        }

        public void ServerVersion(int version)
        {
            if (_actionGetServerVersion != null)
            {
                _actionGetServerVersion(version);
            }
        }

        public void GetServerVersion(Action<int> action)
        {
            _actionGetServerVersion = action;

            _conn.SendEx(GetServerVersionReq);
        }

        /// <summary>
        /// The action defaults to null, and storing null replaces any earlier callback, so the
        /// reply is then only logged.
        /// </summary>
        public void DefineVariable(string varName, string varValue, Action<string> action = null)
        {
            _actionVaribleDefined = action;
            SFSObject sfsObject = new SFSObject();
            sfsObject.PutUtfString("varName", varName);
            sfsObject.PutUtfString("varValue", varValue);
            _conn.Send(new ExtensionRequest(DefineVariableReq, sfsObject));
            
            Log.Debug("DefineVariable request sent");
        }

        public void GetVariable(string varName, Action<string, string> action)
        {
            _actionVaribleValue = action;
            SFSObject sfsObject = new SFSObject();
            sfsObject.PutUtfString("varName", varName);
            _conn.Send(new ExtensionRequest(GetVariableReq, sfsObject));

            Log.Debug("GetVariable request sent");
        }

        /// <summary>
        /// Builds one list in the order scanners, bodies, chassis, hands, guns. Each entry carries
        /// the module Id and only the DTO field for its own kind.
        /// </summary>
        private void GetAllModuleInfoResp(ISFSObject param)
        {
            ISFSArray moduleScanners = param.GetSFSArray("scanners");
            ISFSArray moduleBodies = param.GetSFSArray("bodies");
            ISFSArray moduleChasises = param.GetSFSArray("chasises");
            ISFSArray moduleHands = param.GetSFSArray("hands");
            ISFSArray moduleGuns = param.GetSFSArray("guns");

            List<ResearchModuleInformation> ret = new List<ResearchModuleInformation>();

            for (int i = 0; i < moduleScanners.Count; i++)
            {
                byte[] bytes = moduleScanners.GetByteArray(i).Bytes;

                ScannerModuleDTO scannerModule = ScannerModuleDTOTransformer.ToObject(bytes);

                ret.Add(new ResearchModuleInformation { Id = scannerModule.Id, scannerModuleDto = scannerModule });
            }

            for (int i = 0; i < moduleBodies.Count; i++)
            {
                byte[] bytes = moduleBodies.GetByteArray(i).Bytes;

                BodyModuleDTO bodyModule = BodyModuleDTOTransformer.ToObject(bytes);

                ret.Add(new ResearchModuleInformation { Id = bodyModule.Id, bodyModuleDto = bodyModule });
            }

            for (int i = 0; i < moduleChasises.Count; i++)
            {
                byte[] bytes = moduleChasises.GetByteArray(i).Bytes;

                ChasisModuleDTO chasisModule = ChasisModuleDTOTransformer.ToObject(bytes);

                ret.Add(new ResearchModuleInformation { Id = chasisModule.Id, chasisModuleDto = chasisModule });
            }

            for (int i = 0; i < moduleHands.Count; i++)
            {
                byte[] bytes = moduleHands.GetByteArray(i).Bytes;

                HandModuleDTO handModule = HandModuleDTOTransformer.ToObject(bytes);

                ret.Add(new ResearchModuleInformation { Id = handModule.Id, handModuleDto = handModule });
            }

            for (int i = 0; i < moduleGuns.Count; i++)
            {
                byte[] bytes = moduleGuns.GetByteArray(i).Bytes;

                GunModuleDTO gunModule = GunModuleDTOTransformer.ToObject(bytes);

                ret.Add(new ResearchModuleInformation { Id = gunModule.Id, gunModuleDto = gunModule });
            }

            // Init runs on every entry only after all five arrays have been read, and always
            // before the callback sees the list.
            foreach (ResearchModuleInformation info in ret)
            {
                info.Init();
            }

            if (_actionGetAllModuleInfo != null)
            {
                _actionGetAllModuleInfo(ret);
                // Cleared so that a later ModulesInfo reply without a new request does not call
                // the old callback again.
                _actionGetAllModuleInfo = null;
            }

        }

        public void GetAllModulesInfo(Action<List<ResearchModuleInformation>> action)
        {
            Log.Debug("GetAllModuleInfo");
            _actionGetAllModuleInfo = action;

            _conn.SendEx(GetAllModulesInfoReq);
        }

        /// <summary>
        /// Removing a login that has no listener does nothing, and a status reply that arrives
        /// afterwards for it is ignored by HandleUserStatus.
        /// </summary>
        public void RemoveCheckingUserStatus(Contact contact)
        {
            _statusListeners.Remove(contact.Login);
        }


        /**
         * Get accounts with pvp rating close to player's
         * count = count of accounts
         */
        public void GetNearPvP(long accountId, int count, Action<List<WarbotAccountPvPInfoDTO>> _action)
        {
            // Replaces any stored near-PvP callback; the retry path in NearPvPAccounts calls this
            // method again with the same callback.
            _actionNearPvPAccounts = _action;
            ISFSObject sfsObject = new SFSObject();
            sfsObject.PutLong("accountId", accountId);
            // The server is asked for this many accounts; NearPvPAccounts raises the count when
            // fewer than seven come back.
            sfsObject.PutInt("count", count);

            _conn.SendEx(GetNearPvPReq, sfsObject);
            Log.Debug("Get Near PVE Req");
        }

        public void SetUserActive(long? missionId)
        {
            ISFSObject arg1 = new SFSObject();
            // When missionId is null the request goes out with an empty payload.
            if (missionId != null)
            {
                arg1.PutLong("missionId", missionId.Value);
            }

            _conn.SendEx(UserActiveReq, arg1);
            Log.Debug("User Active Req");
        }

        public void GetOnlinePlayers(Action<long, long> action)
        {
            _actionOnlinePlayers = action;

            _conn.SendEx(GetOnlinePlayersReq);

        }

        public void ProcessGiftCode(string code, Action<string> action)
        {
            _actionProcessGiftCode = action;

            ISFSObject arg1 = new SFSObject();
            arg1.PutUtfString("code", code);
            _conn.SendEx(ProcessGiftCodeReq, arg1);

        }

        public void GetServerInfo( Action<bool, long, int, bool> serverInfo)
        {
            _actionServerInfo = serverInfo;

            ISFSObject arg = new SFSObject();

            // The device's unique identifier from Unity is sent under the key "imei" and is also
            // written to the log below.
            arg.PutUtfString("imei", UnityEngine.SystemInfo.deviceUniqueIdentifier);

            _conn.SendEx(GetServerInfoReq, arg);

            UnityEngine.Debug.Log("GetServerInfo Request, Device ID := " + UnityEngine.SystemInfo.deviceUniqueIdentifier);
        }

        public void FailedMission()
        {
        }

        public void HealthWarbot()
        {
            // No reply command is registered for this request, so the client gets no completion
            // callback.
            _conn.SendEx(RepairAllWarbotsReq);
            Log.Debug("other.RepairAllWarbots Send");
        }

        public void GetAddAllModules()
        {
            Log.Debug("Create all modules");
            List<string> modules = new List<string>();
            // The list is sent exactly as built, repeated names included, as a UTF string array
            // under "modules".
            modules.Add("robo_arm_type1_level3");
            modules.Add("robo_base_type1_level3");
            modules.Add("robo_egun_type1_level1");
            modules.Add("robo_rlauncher_type1_level1");
            modules.Add("robo_chasis_type1_level1");
            modules.Add("robo_chasis_type2_level1");
            modules.Add("robo_chasis_type3_level1");
            modules.Add("robo_base_type1_level1");
            modules.Add("robo_base_type2_level1");
            modules.Add("robo_base_type3_level1");
            modules.Add("robo_scan_type1_level1");
            modules.Add("robo_scan_type2_level1");
            modules.Add("robo_scan_type2_level1");
            modules.Add("robo_base_type2_level2");
            modules.Add("robo_chasis_type2_level1");
            modules.Add("robo_arm_type2_level1");
            modules.Add("robo_mgun_type2_level1");
            modules.Add("robo_mgun_type1_level1");
            modules.Add("robo_rlauncher_type2_level1");
            modules.Add("robo_egun_type2_level1");
            modules.Add("robo_gun_type2_level1");
            modules.Add("robo_mining_type1_level1");
            modules.Add("robo_arm_type2_level3");
            modules.Add("robo_arm_type3_level3");
            modules.Add("test_sm1");
            modules.Add("sm1");
            ISFSObject arg = new SFSObject();
            arg.PutUtfStringArray("modules", modules.ToArray());
            _conn.SendEx(GetAddAllModulesReq, arg);
        }

        /// <summary>
        /// Like the other test or admin requests below, this is sent without a payload and without
        /// any reply handling on the client.
        /// </summary>
        public void GetRemoveMyAccount()
        {
            Log.Debug("Remove My Account");
            _conn.SendEx(GetRemoveMyAccountReq);
        }

        public void GetToggleForceResearch()
        {
            Log.Debug("Toggle force research");
            _conn.SendEx(GetToggleForceResearchReq);
        }

        public void GetAddResources()
        {
            Log.Debug("Add Research");
            _conn.SendEx(GetAddResourcesReq);
        }

        public void CreateArtifact()
        {
            Log.Debug("Create Artifact");
            _conn.SendEx(ToggleTestMissionsArtifactReq);
        }

        public void CreateOneWarbot()
        {
            Log.Debug("Create warbot");
            _conn.SendEx(GetCreateOneWarbotReq);
        }

        public void SendLog(string msg)
        {
            // The message is prefixed with the player's nickname, so PlayerContext.Account must
            // already be set when this runs.
            msg = "Player := " + PlayerContext.Account.NickName + ", message := " + msg;
            Log.Debug("messages send to server := " + msg);
            ISFSObject arg1 = new SFSObject();
            arg1.PutUtfString("message", msg);
            _conn.SendEx(SendLogReq, arg1);
        }
    }
}
