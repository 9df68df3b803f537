/*
 * Connects the mission screens to the game server for one mission at a time. Public methods pack
 * player actions into SFSObject payloads, add the stored mission id and send them through the
 * shared Connection. HandleResponse receives the server's mission messages and passes each one to
 * a parser. The parsers decode SmartFox objects and packed byte arrays into MissionState,
 * MissionDiff and smaller values, flip each incoming Y coordinate into the client's axis, and call
 * every registered listener in list order. Shared state is the current mission id, one stored
 * callback each for mission results and evacuation info, and a teleport flag; requests that read
 * the stored id send 0 until WantToSeeMission or SetMissionId sets it.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;
using Net.Galreto.Warbots.Server.Connection;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

namespace Net.Galreto.Warbots.Mission
{
    /// <summary>
    /// Implements IResponseHandler so the Connection can hand it the mission responses registered
    /// in the constructor.
    /// </summary>
    public class MissionService : IResponseHandler
    {
        /// <summary>
        /// Request command names, passed as-is as the command of an ExtensionRequest or a SendEx
        /// call.
        /// </summary>
        private const string WantToSeeMissionReq = "mission.WantToSeeMission";
        private const string DontWantToSeeMissionReq = "mission.DontWantToSeeMission";
        private const string ImpactEnergyCartridgeReq = "mission.ImpactEnergyCartridge";
        private const string ImpactNapalmPrepareReq = "mission.ImpactNapalmPrepare";
        private const string ImpactNapalmReq = "mission.ImpactNapalm";
        private const string GetMapReq = "GetMap";
        private const string AwacsStateChangeReq = "mission.AwacsStateChange";
        private const string ValidateAddVisitPointReq = "mission.ValidateAddVisitPoint";
        private const string AddVisitPointReq = "mission.AddVisitPoint";
        private const string RemoveVisitPointReq = "mission.RemoveVisitPoint";
        private const string GetMissionResultReq = "mission.GetMissionResult";
        private const string SetOperationalPositionReq = "mission.SetOperationalPosition";
        private const string EnvironmentLoadedReq = "mission.EnvironmentLoaded";
        private const string ClientActionFinishedReq = "mission.ClientActionFinished";
        private const string TaskChangeReq = "mission.TaskChange";
        private const string SetDangerTypeReq = "mission.SetDangerType";
        private const string CancelTutorialMissionReq = "mission.CancelTutorialMission";
        private const string SetBotsShapeReq = "mission.SetBotsShape";

        /// <summary>
        /// Selection notifications, each sent through SendEx with the selected object's byte id
        /// plus the stored mission id.
        /// </summary>
        private const string SelectedAborigeneReq = "mission.SelectedAborigene";
        private const string SelectedWarbotReq = "mission.SelectedWarbot";
        private const string SelectedConstructionReq = "mission.SelectedConstruction";

        /// <summary>
        /// Response command names that HandleResponse matches against cmd and that the constructor
        /// registers with the connection.
        /// </summary>
        private const string ImpactNapalmResponseResp = "mission.ImpactNapalmResponse";
        private const string ErrorMissionEnterResp = "mission.ErrorMissionEnter";
        private const string MissionStateResp = "mission.MissionState";
        private const string MDResp = "mission.MD";
        private const string MissionFinishedResp = "mission.MissionFinished";
        private const string AwacsStateChangeResp = "mission.AwacsState";
        private const string ValidateAddVisitPointResponseResp = "mission.ValidateAddVisitPointResponse";
        private const string MissionResultResp = "mission.MissionResult";
        private const string OperationalPositionResponseResp = "mission.OperationalPositionResponse";
        private const string ClientActionResp = "mission.ClientAction";
        private const string BotsShapeDoneResp = "mission.BotsShapeDone";

        /// <summary>
        /// ShowWindow and EvacuationInfo come from the server. WindowClosed answers a dialog opened
        /// by ShowWindowResponse. Evacuation and CancelEvacuation switch the teleport flag through
        /// the methods below.
        /// </summary>
        private const string WindowClosedReq = "mission.WindowClosed";
        private const string ShowWindowResp = "mission.ShowWindow";
        private const string EvacuationReq = "mission.Evacuation";
        private const string CancelEvacuationReq = "mission.CancelEvacuation";
        private const string EvacuationInfoResp = "mission.EvacuationInfo";

        /// <summary>
        /// Holds one mission result callback at a time. Each GetMissionResult call replaces it, so
        /// only the most recent caller is told when a MissionResult response arrives.
        /// </summary>
        private Action<MissionResult, List<DropBox>> _onMissionResultReceived;

        /// <summary>
        /// Listener lists are plain List&lt;T&gt;. A listener added twice is called twice, and
        /// Remove drops only one copy. Adding or removing a listener from inside a callback while a
        /// Process method iterates the same list makes the enumerator throw
        /// InvalidOperationException.
        /// </summary>
        private readonly List<IMissionEventListener> _missionEventListeners = new List<IMissionEventListener>();
        private readonly List<IMissionDiffListener> _missionDiffListeners = new List<IMissionDiffListener>();
        private readonly List<IMissionMapListener> _missionMapListeners = new List<IMissionMapListener>();
        private readonly List<IMissionStateListener> _missionStateListeners = new List<IMissionStateListener>();
        private readonly List<IMissionTargetingStartListener> _missionTargetingStartListeners = new List<IMissionTargetingStartListener>();
        private readonly List<IMissionAwacsStateListener> _missionAwacsStateListeners = new List<IMissionAwacsStateListener>();
        /// <summary>
        /// Two responses share this list: ValidateAddVisitPointResponse calls
        /// OnValidateAddVisitPoint, and OperationalPositionResponse calls
        /// OnOperationalPositionResponse.
        /// </summary>
        private readonly List<IMissionValidatePoint> _missionValidatePointListeners = new List<IMissionValidatePoint>();
        private readonly List<IMissionClientAction> _missionClientActionListeners = new List<IMissionClientAction>();

        private readonly Connection _connSvc;
        /// <summary>
        /// Current mission id, where 0 means none. Most outgoing requests carry it, and it is
        /// compared with the mid of incoming diffs and the missionId of ShowWindow messages.
        /// </summary>
        private long _missionId;
        /// <summary>
        /// Local time of day in milliseconds of the last diff that passed the mission id check.
        /// TimeOfDay restarts at zero at midnight, so the value drops at that point.
        /// </summary>
        private double _lastTime = 0;

        /// <summary>
        /// Public hook for windows that carry a Type. ShowWindowResponse calls it once per question
        /// with the type, the question id and the parsed time, which is -1 when the time text is
        /// not an integer.
        /// </summary>
        public Action<string, string, int> _OnActionMessageNira;
        /// <summary>
        /// Called with the window id for each ShowWindow message that matches the current mission,
        /// before the window itself is shown.
        /// </summary>
        private Action<string> OnShowWindow;
        /// <summary>
        /// Evacuation info callback; every Evacuation call replaces it.
        /// </summary>
        private Action<int> OnEvacuationInfo;
        /// <summary>
        /// True while an evacuation countdown is taken to be running. EvacuationInfo sets it when
        /// it reports a time above 0. CancelEvacuation clears it, and so does the first diff whose
        /// wfe list lacks the player's account id.
        /// </summary>
        private bool isActiveTeleport;

        /// <summary>
        /// Registers with the connection during construction, so mission responses reach this
        /// instance as soon as it exists; this class never unregisters.
        /// </summary>
        public MissionService(Connection connSvc)
        {
            _connSvc = connSvc;
            // Subscribes to each response name that HandleResponse dispatches on.
            _connSvc.AddResponseHandler(this, ErrorMissionEnterResp, MissionStateResp, MDResp, MissionFinishedResp, ImpactNapalmResponseResp, MissionResultResp, ImpactNapalmResponseResp, AwacsStateChangeResp, ValidateAddVisitPointResponseResp, OperationalPositionResponseResp, ClientActionResp, ShowWindowResp, EvacuationInfoResp, BotsShapeDoneResp);
            _connSvc.ReConnectedEvents += () => {};
            isActiveTeleport = false;
        }

        public long GetMissionId()
        {
            return _missionId;
        }

        /// <summary>
        /// Only stores the id and sends nothing, unlike WantToSeeMission, which also sends a
        /// request to the server.
        /// </summary>
        public void SetMissionId(long missionId)
        {
            _missionId = missionId;
        }

        /// <summary>
        /// Once the id is 0, diffs whose mid is nonzero and ShowWindow messages whose missionId is
        /// nonzero are ignored; diffs with no mid key still pass.
        /// </summary>
        public void ClearMissionId()
        {
            _missionId = 0;
        }

        #region Responses

        /// <summary>
        /// Dispatch entry called by the Connection. parms is cast to ISFSObject before the switch,
        /// so a non-null payload of another type throws InvalidCastException. A cmd that matches no
        /// case is ignored without notice.
        /// </summary>
        public void HandleResponse(string cmd, object parms)
        {
            var b = (ISFSObject)parms;

            switch (cmd)
            {
                case MDResp:
                    ProcessMissionDiff(b);
                    break;

                case MissionStateResp:
                    ProcessMissionState(b);
                    break;

                case ErrorMissionEnterResp:
                    // Only the error_type string is forwarded; listeners receive it unchanged
                    // through OnErrorMissionEnter.
                    ProcessErrorMissionEnter(b.GetUtfString("error_type"));
                    break;

                case ImpactNapalmResponseResp:
                    // This response starts client-side targeting through ProcessTargetingStart
                    // rather than applying any damage.
                    ProcessTargetingStart(b);
                    break;

                case MissionFinishedResp:
                    ProcessMissionFinished(b);
                    break;

                case AwacsStateChangeResp:
                    ProcessMissionAwacsState(b);
                    break;

                case MissionResultResp:
                    ProcessMissionReceived(b);
                    break;

                case ValidateAddVisitPointResponseResp:
                    ProcessMissionValidateAddVisitPoint(b);
                    break;

                case OperationalPositionResponseResp:
                    ProcessMissionOperationalPositionResponse(b);
                    break;

                case ClientActionResp:
                    ProcessMissionClientAction(b);
                    break;
                case ShowWindowResp:
                    ShowWindowResponse(b);
                    break;

                case EvacuationInfoResp:
                    EvacuationInfoResponse(b);
                    break;
                // The formation confirmation is only logged; no listener is notified.
                case BotsShapeDoneResp:
                    Debug.Log("Bots new formation Done!");
                    break;
            } 
        }

        /// <summary>
        /// Stores the countdown the server reports. A positive time turns isActiveTeleport on; zero
        /// or a negative time leaves the flag as it was, so only CancelEvacuation or a later diff
        /// clears it. The time goes to the callback from the latest Evacuation call, if there is
        /// one.
        /// </summary>
        private void EvacuationInfoResponse(ISFSObject sfsObject)
        {
            int time = sfsObject.GetInt("time");
            if (time > 0)
            {
                isActiveTeleport = true;
            }
            if (OnEvacuationInfo != null)
            {             
                OnEvacuationInfo(time);
            }
        }

        public void Evacuation(Action<int> info)
        {
            // The callback is stored before the request goes out, so an EvacuationInfo that
            // answers this request finds it in place. A second call replaces the first callback.
            OnEvacuationInfo = info;
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);       
            _connSvc.SendEx(EvacuationReq, sfsObject);
        }

        public void CancelEvacuation()
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            _connSvc.SendEx(CancelEvacuationReq, sfsObject);
            // The flag is cleared locally right after sending, without waiting for a server reply.
            isActiveTeleport = false;
        }

		/// <summary>
		/// Both ids are narrowed to byte, so values outside 0 to 255 wrap in the default unchecked
		/// context; for example, 300 is sent as 44.
		/// </summary>
		public void ImpactEnergyCartridge(int warbotId, int impactId)
		{
			var sfsObject = new SFSObject();
			sfsObject.PutLong("missionId", _missionId);
			sfsObject.PutByte("warbotId", (byte)warbotId);
			sfsObject.PutByte("impactId", (byte)impactId);
			var extensionRequest = new ExtensionRequest(ImpactEnergyCartridgeReq, sfsObject);
			_connSvc.Send(extensionRequest);
		}

        public void WantToSeeMission(long missionId)
        {
            // The id is stored before sending, so later requests and diff filtering already use
            // this mission before the server answers.
            _missionId = missionId;
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", missionId);
            var extensionRequest = new ExtensionRequest(WantToSeeMissionReq, sfsObject);
            _connSvc.Send(extensionRequest);

            Log.Debug("WantToSeeMission request missionId={0}", missionId);
        }

        /// <summary>
        /// Only tells the server. The stored mission id stays set until ClearMissionId or another
        /// WantToSeeMission changes it.
        /// </summary>
        public void DontWantToSeeMission(long missionId)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", missionId);
            var extensionRequest = new ExtensionRequest(DontWantToSeeMissionReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        /// <summary>
        /// Sends an empty payload with no mission id; GetMap is the only request name here without
        /// the mission prefix.
        /// </summary>
        public void GetMap()
        {
            var sfsObject = new SFSObject();
            var extensionRequest = new ExtensionRequest(GetMapReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

		/// <summary>
		/// Sends the impact to prepare. ProcessTargetingStart handles the ImpactNapalmResponse
		/// message, which carries the radius and the local id used for targeting.
		/// </summary>
		public void ImpactNapalmPrepare(int impactId)
		{
			var sfsObject = new SFSObject();
			sfsObject.PutLong("missionId", _missionId);
			sfsObject.PutByte("impactId", (byte)impactId);
			var extensionRequest = new ExtensionRequest(ImpactNapalmPrepareReq, sfsObject);
			_connSvc.Send(extensionRequest);
		}

		public void ImpactNapalm(int impactId, Vector2 pos)
		{
			var sfsObject = new SFSObject();
			sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutByte("impactId", (byte)impactId);
			sfsObject.PutFloat("pos.x", pos.x);
            // X is sent as received. Y is flipped with SizeMapY * SizeTile, the same expression
            // ProcessMissionDiff uses when it reads napalm positions, so the two stay mirror
            // images. For example, with 100 tiles of 10 units, a client y of 250 is sent as 750.
            sfsObject.PutFloat("pos.y", GlobalSizeMap.SizeMapY * GlobalSizeMap.SizeTile-pos.y);
			var extensionRequest = new ExtensionRequest(ImpactNapalmReq, sfsObject);
			_connSvc.Send(extensionRequest);
		}

        /// <summary>
        /// Toggle request with no argument. The resulting state arrives as an AwacsState response
        /// and reaches the OnAwacsState listeners together with an account id.
        /// </summary>
        public void AwacsStateChange()
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            var extensionRequest = new ExtensionRequest(AwacsStateChangeReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        /// <summary>
        /// Asks whether a visit point may be added. The answer arrives as
        /// ValidateAddVisitPointResponse and goes to OnValidateAddVisitPoint on the validate point
        /// listeners.
        /// </summary>
        public void ValidateAddVisitPoint(float x, float y)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutFloat("pos.x", x);
            // Y goes back to the server's axis with the same SizeCoordY minus y flip used on
            // incoming data. The flip is its own inverse: with SizeCoordY at 1000, a client y of
            // 300 is sent as 700, and a server y of 700 reads back as 300.
            sfsObject.PutFloat("pos.y", GlobalSizeMap.SizeCoordY-y);
            var extensionRequest = new ExtensionRequest(ValidateAddVisitPointReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        /// <summary>
        /// Uses the same coordinate conversion as ValidateAddVisitPoint and does not wait for a
        /// validation answer first.
        /// </summary>
        public void AddVisitPoint(float x, float y)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutFloat("pos.x", x);
            sfsObject.PutFloat("pos.y", GlobalSizeMap.SizeCoordY-y);
            var extensionRequest = new ExtensionRequest(AddVisitPointReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        /// <summary>
        /// Identifies the point only by its integer index; no coordinate is sent.
        /// </summary>
        public void RemoveVisitPoint(int index)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutInt("index", index);
            var extensionRequest = new ExtensionRequest(RemoveVisitPointReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

		/// <summary>
		/// Sends the missionId argument rather than the stored id, so results for a mission other
		/// than the current one can be requested. The callback is stored before sending, and
		/// ProcessMissionReceived invokes it.
		/// </summary>
		public void GetMissionResult(long missionId, Action<MissionResult, List<DropBox>> onMissionResultReceived)
        {
            _onMissionResultReceived = onMissionResultReceived;
           
			var sfsObject = new SFSObject();
			sfsObject.PutLong("missionId", missionId);         
			_connSvc.SendEx(GetMissionResultReq, sfsObject);

            Log.Debug("GetMissionResult request sent");
        }

        /// <summary>
        /// The server's answer comes back as OperationalPositionResponse and reaches
        /// OnOperationalPositionResponse on the validate point listeners.
        /// </summary>
        public void SetOperationalPosition(float x, float y)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutFloat("pos.x", x);
            sfsObject.PutFloat("pos.y", GlobalSizeMap.SizeCoordY-y);
            var extensionRequest = new ExtensionRequest(SetOperationalPositionReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        public void EnvironmentLoaded()
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            var extensionRequest = new ExtensionRequest(EnvironmentLoadedReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        /// <summary>
        /// Sends the given action id with the stored mission id. ProcessMissionClientAction passes
        /// action ids of the same string form to its listeners.
        /// </summary>
        public void ClientActionFinish(string actionId)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutUtfString("actionId", actionId);
            var extensionRequest = new ExtensionRequest(ClientActionFinishedReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        public void SetDangerType(byte dangerType)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutByte("dangerType", dangerType);
            var extensionRequest = new ExtensionRequest(SetDangerTypeReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }

        /// <summary>
        /// The task byte is sent unchanged; a later diff can report the current task through the
        /// curtask key.
        /// </summary>
        public void ChangeTask(byte task)
        {
            var sfsObject = new SFSObject();
            sfsObject.PutLong("missionId", _missionId);
            sfsObject.PutByte("task", task);
            var extensionRequest = new ExtensionRequest(TaskChangeReq, sfsObject);
            _connSvc.Send(extensionRequest);
        }
        #endregion

        #region Listeners

        /// <summary>
        /// Each Add and Remove pair edits one of the lists above. Duplicates are allowed, and
        /// removing a listener that was never added does nothing, because the bool that Remove
        /// returns is ignored.
        /// </summary>
        public void AddMissionEventListener(IMissionEventListener missionEventListener)
        {
            _missionEventListeners.Add(missionEventListener);
        }
        public void RemoveMissionEventListener(IMissionEventListener missionEventListener)
        {
            _missionEventListeners.Remove(missionEventListener);
        }

        public void AddMissionDiffListener(IMissionDiffListener missionDiffListener)
        {
            _missionDiffListeners.Add(missionDiffListener);
        }
        public void RemoveMissionDiffListener(IMissionDiffListener missionDiffListener)
        {
            _missionDiffListeners.Remove(missionDiffListener);
        }

        public void AddMissionMapListener(IMissionMapListener missionMapListener)
        {
            _missionMapListeners.Add(missionMapListener);
        }
        public void RemoveMissionMapListener(IMissionMapListener missionMapListener)
        {
            _missionMapListeners.Remove(missionMapListener);
        }

        public void AddMissionStateListener(IMissionStateListener missionStateListeners)
        {
            _missionStateListeners.Add(missionStateListeners);
        }
        public void RemoveMissionStateListener(IMissionStateListener missionStateListeners)
        {
            _missionStateListeners.Remove(missionStateListeners);
        }

        /// <summary>
        /// These methods register IMissionTargetingStartListener instances; ProcessTargetingStart
        /// calls them when an ImpactNapalmResponse arrives.
        /// </summary>
        public void AddMissionNapalmListener(IMissionTargetingStartListener missionTargetingStartListeners)
        {
            _missionTargetingStartListeners.Add(missionTargetingStartListeners);
        }
        public void RemoveMissionNapalmListener(IMissionTargetingStartListener missionTargetingStartListeners)
        {
            _missionTargetingStartListeners.Remove(missionTargetingStartListeners);
        }

        public void AddMissionAwacsStateListener(IMissionAwacsStateListener missionAwacsStateListeners)
        {
            _missionAwacsStateListeners.Add(missionAwacsStateListeners);
        }
        public void RemoveMissionAwacsStateListener(IMissionAwacsStateListener missionAwacsStateListeners)
        {
            _missionAwacsStateListeners.Remove(missionAwacsStateListeners);
        }

        /// <summary>
        /// Listeners registered here receive both visit point validation answers and operational
        /// position answers.
        /// </summary>
        public void AddMissionValidatePointListener(IMissionValidatePoint missionValidatePointListener)
        {
            _missionValidatePointListeners.Add(missionValidatePointListener);
        }
        public void RemoveMissionValidatePointListener(IMissionValidatePoint missionValidatePointListener)
        {
            _missionValidatePointListeners.Remove(missionValidatePointListener);
        }

        public void AddMissionClientActionListener(IMissionClientAction missionClientActionListener)
        {
            _missionClientActionListeners.Add(missionClientActionListener);
        }
        public void RemoveMissionClientActionListener(IMissionClientAction missionClientActionListener)
        {
            _missionClientActionListeners.Remove(missionClientActionListener);
        }
        #endregion

        #region Process messages

        /// <summary>
        /// ok is read once per listener, so every listener sees the same value.
        /// </summary>
        private void ProcessMissionOperationalPositionResponse(ISFSObject msg)
        {
            foreach (var e in _missionValidatePointListeners)
            {
                e.OnOperationalPositionResponse(msg.GetBool("ok"));
            }
        }
		
        /// <summary>
        /// Decodes a mission result. The missionResult byte array becomes a MissionResult, and each
        /// entry of boxes becomes a DropBox that pairs an account id with that account's warehouse
        /// boxes. The boxes are parsed before the null check, so a malformed box array throws
        /// first. A null result then throws SystemException and the callback is not called. If
        /// GetMissionResult has not been called, a valid message is parsed and then dropped.
        /// </summary>
        private void ProcessMissionReceived(ISFSObject obj)
        {
            var msg = obj.GetByteArray("missionResult").Bytes;
            var message = MissionResultTransformer.ToObject(msg);
            
            var array = obj.GetSFSArray("boxes");
            var boxDef = new List<DropBox>();
            // One DropBox per array element, in server order; an empty boxes array gives an empty
            // list, not null.
            for (var i = 0; i < array.Count; i++)
            {
                var dest = new DropBox();
                dest.AcountId = array.GetSFSObject(i).GetLong("accountId");
                // The nested boxes array of each account is decoded by WarehouseService.GetBoxes.
                dest.mvWarehouseBoxes = WarehouseService.GetBoxes(array.GetSFSObject(i).GetSFSArray("boxes"));
                boxDef.Add(dest);
            }
           
            if (message == null)
            {
                throw new SystemException("missionresult not defined");
            }

            if (_onMissionResultReceived != null)
            {
                _onMissionResultReceived(message, boxDef);
            }
        }

        private void ProcessMissionValidateAddVisitPoint(ISFSObject msg)
        {
            foreach (var e in _missionValidatePointListeners)
            {
                e.OnValidateAddVisitPoint(msg.GetBool("ok"));
            }
        }

        /// <summary>
        /// state and accountId are read again for each listener, and every listener receives the
        /// same pair.
        /// </summary>
        private void ProcessMissionAwacsState(ISFSObject msg)
        {
            foreach (var e in _missionAwacsStateListeners)
            {
                e.OnAwacsState(msg.GetByte("state"), msg.GetLong("accountId"));
            }
        }

        /// <summary>
        /// The finish signal is logged to the server through OtherService and to the Unity console
        /// before any listener runs, so both logs are written even if a listener throws.
        /// </summary>
        private void ProcessMissionFinished(ISFSObject sfsObject)
        {
            _connSvc.OtherService.SendLog("Recieve finish Mission signal");
            Debug.Log("Recieve finish Mission signal");
            foreach (var e in _missionEventListeners)
            {
                e.OnMissionFinished();
            }
        }

        /// <summary>
        /// localId is read as a byte and radius as an int; both go to every targeting listener.
        /// </summary>
        private void ProcessTargetingStart(ISFSObject msg)
        {
            Log.Debug("GET NAPALM FROM SERVER");
            var radius = msg.GetInt("radius");
            var localId = msg.GetByte("localId");
            foreach (var e in _missionTargetingStartListeners)
            {
                e.OnTargetingStart(localId, radius);
            }
        }

        private void ProcessErrorMissionEnter(string msg)
        {
            foreach (var e in _missionEventListeners)
            {
                e.OnErrorMissionEnter(msg);
            }
        }

        /// <summary>
        /// Builds a full MissionState. It decodes the map and stores its sizes, then reads resource
        /// points, region, account changes, water level, markers and buildings, and notifies map
        /// listeners. It then reads bots, aborigines, impacts, rigs, time, bonus boxes, zones and
        /// power-ups and notifies state listeners. tickNumber, map, resourcePoints, mapId, bots,
        /// abos, impacts, rigs and missionTime are read without a presence check; every other key
        /// is skipped when absent.
        /// </summary>
        private void ProcessMissionState(ISFSObject msg)
        {
            Log.Debug("Get STATE");
            var m = new MissionState(msg.GetLong("tickNumber"));
            var e = EnvMapTransformer.ToObject(msg.GetByteArray("map").Bytes);

            // The map sizes are written into GlobalSizeMap before any flip below reads
            // GlobalSizeMap.
            GlobalSizeMap.SizeMapX = e.TilesMapSizeX;
            GlobalSizeMap.SizeMapY = e.TilesMapSizeY;

            // Designed object offsets are flipped in place on the decoded map before map listeners
            // receive it.
            foreach(var item in e.DesignedObjects)
            {
                item.ShiftY =  GlobalSizeMap.SizeCoordY - item.ShiftY;
            }
            
            var rpArray = msg.GetSFSArray("resourcePoints");
            m.ResourcePoints = new List<ResourcePointObject>();

            // Each resource point arrives as its own byte array and is decoded and flipped
            // separately.
            for (var i = 0; i < rpArray.Count; i++)
            {
                var rp = rpArray.GetByteArray(i).Bytes;
                var rpObject = ResourcePointObjectTransformer.ToObject(rp);
                rpObject.Position.Y = GlobalSizeMap.SizeCoordY- rpObject.Position.Y;
                m.ResourcePoints.Add(rpObject);
            } 

            // Desert is the fallback when the region key is absent.
            m.RegionType = MapRegionType.ПУСТЫНЯ;
            if (msg.ContainsKey("region"))
            {
                m.RegionType = (MapRegionType)msg.GetByte("region");
            }

            // Sets the English and Russian region names. An unknown region byte throws
            // ArgumentOutOfRangeException here, before any listener is notified, so the whole
            // state is dropped.
            switch (m.RegionType)
            {
                case MapRegionType.ПУСТЫНЯ:
                    m.RegionNameEn = "desert";
                    m.RegionNameRu = "пустыня";
                    break;
                case MapRegionType.АРКТИКА:
                    m.RegionNameEn = "arctic";
                    m.RegionNameRu = "артика";
                    break;
                case MapRegionType.ЛЕС:
                    m.RegionNameEn = "forest";
                    m.RegionNameRu = "лес";
                    break;
                case MapRegionType.ДЖУНГЛИ:
                    m.RegionNameEn = "jungle";
                    m.RegionNameRu = "джунгли";
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Account changes are a list of byte arrays decoded one by one; AccountChanges stays
            // as constructed when ac is missing.
            if (msg.ContainsKey("ac"))
            {
                ISFSArray changesArray = msg.GetSFSArray("ac");
                m.AccountChanges = new List<AccountChangesDTO>();
                for (int i = 0; i < changesArray.Count; i++)
                {
                    AccountChangesDTO acc = AccountChangesDTOTransformer.ToObject(changesArray.GetByteArray(i).Bytes);
                    m.AccountChanges.Add(acc);
                }
            }

            // WaterLevel is assigned only when the key is present, but it is passed to map
            // listeners in either case.
            if (msg.ContainsKey("waterLevel"))
            {
                var waterLevel = msg.GetInt("waterLevel");
                m.WaterLevel = waterLevel;
            }

			// Markers arrive as one byte array: a 16-bit count at offset 0, then fixed-size
			// records from offset 2. With a count of 3 and a record size S, records are read at
			// offsets 2, 2 + S and 2 + 2S. Every point a marker holds (landing, target, visit
			// points and path steps) is flipped in place.
			if (msg.ContainsKey("markers"))
			{
				m.Markers = new List<MarkersDTO>();
				var md = msg.GetByteArray("markers").Bytes;
				int markersSize = Deserializator.ReadShort(md, 0);
				int offset = 2;
				for (int i = 0; i < markersSize; i++)
				{
					var mr = MarkersDTOTransformer.ToObject(md, offset);
                    if (mr.LandingPoint != null)
                    {
                        mr.LandingPoint.Y = GlobalSizeMap.SizeCoordY - mr.LandingPoint.Y;
                    }

                    if (mr.TargetPoint != null)
                    {
                        mr.TargetPoint.Y = GlobalSizeMap.SizeCoordY - mr.TargetPoint.Y;
                    }

                    if(mr.VisitPoints!=null)
                    {
                        foreach(var coord in mr.VisitPoints)
                        {
                            coord.Y = GlobalSizeMap.SizeCoordY - coord.Y;
                        }
                    }

                    if (mr.Path != null)
                    {
                        foreach (var coord in mr.Path.Steps)
                        {
                            coord.Y = GlobalSizeMap.SizeCoordY - coord.Y;
                        }
                    }

					m.Markers.Add(mr);
					// Records have a fixed length, so the offset advances by the transformer's
					// constant size rather than by what ToObject read.
					offset += MarkersDTOTransformer.GetArraySize();
				}
			}

            m.MapId = msg.GetUtfString("mapId");
            // Starts as an empty list, so map listeners receive an empty collection rather than
            // null when buildings is absent.
            var constructions = new List<ConstructionStartState>();
            if (msg.ContainsKey("buildings"))
            {
                Debug.Log("msg contains !buildings!");
                constructions = ConstructionStateTransformer.ToObject(msg.GetSFSArray("buildings"));
            }
            Debug.Log("count constructions = " + constructions.Count);
            // Map listeners run before bots, aborigines, impacts and rigs are parsed. If a later
            // step throws, the map listeners have already been notified and the state listeners
            // have not.
            foreach (var eMap in _missionMapListeners)
            {
                eMap.OnGetMap(e, m.RegionType, m.MapId, constructions, m.WaterLevel);
            }

            m.WarBots = WarbotsStateTransformer.ToObject(msg.GetSFSArray("bots"));
            m.Aborigines = AboriginesStateTransformer.ToObject(msg.GetSFSArray("abos"));
            m.Impacts = ImpactStateTransformer.ToObject(msg.GetSFSArray("impacts"));
            m.Rigs = RigStateTransformer.ToObject(msg.GetSFSArray("rigs"));
            m.MissionTime = msg.GetInt("missionTime");

            // bonusBoxes alternates two element kinds: even indices hold a box byte array and odd
            // indices hold the SFSObject that describes its contents. That is why the loop steps
            // by 2 and reads i + 1. For 4 elements, boxes come from 0 and 2, and contents from 1
            // and 3.
            if (msg.ContainsKey("bonusBoxes"))
            {
                ISFSArray boxes = msg.GetSFSArray("bonusBoxes");
                m.BonusBoxes = new List<CharacterManager.MyBox>();
                for (int i = 0; i < boxes.Count; i += 2)
                {
                    var boxData = new CharacterManager.MyBox();
                    boxData.Box = BonusBoxTransformer.ToObject(boxes.GetByteArray(i).Bytes);
                    boxData.Box.Position.Y = GlobalSizeMap.SizeCoordY - boxData.Box.Position.Y;

                    ISFSObject o = boxes.GetSFSObject(i + 1);
                    // Each content list is created only when its key exists, so categories that
                    // are absent stay null on MyBox rather than empty.
                    if (o.ContainsKey("modules"))
                    {
                        ISFSArray sfsArray = o.GetSFSArray("modules");
                        boxData.Modules = new List<string>();
                        for (int j = 0; j < sfsArray.Count; j++)
                        {
                            var moduleObject = sfsArray.GetSFSObject(j);
                            // Only moduleId values are collected into Modules.
                            if (moduleObject.ContainsKey("moduleId"))
                            {
                                boxData.Modules.Add(moduleObject.GetUtfString("moduleId"));
                            }
                            if (moduleObject.ContainsKey("instanceId"))
                            {
                            }
                        }
                    }
                    if (o.ContainsKey("impacts"))
                    {
                        var arrayImp = o.GetSFSArray("impacts");
                        boxData.Impacts = new List<string>();
                        for (int j = 0; j < arrayImp.Count; j++)
                        {
                            var impObject = arrayImp.GetSFSObject(j);
                            // Only impact ids are collected; counts are not kept.
                            if (impObject.ContainsKey("id"))
                            {
                                boxData.Impacts.Add(impObject.GetUtfString("id"));
                            }
                            if (impObject.ContainsKey("count"))
                            {
                            }
                        }
                    }
                    // Premium and quest-item entries are plain strings, not objects.
                    if (o.ContainsKey("premium"))
                    {
                        var arrayDay = o.GetSFSArray("premium");
                        boxData.Premiums = new List<string>();
                        for (int j = 0; j < arrayDay.Count; j++)
                        {
                            boxData.Premiums.Add(arrayDay.GetUtfString(j));
                        }
                    }
                    if (o.ContainsKey("quest-items"))
                    {
                        var arrayDay = o.GetSFSArray("quest-items");
                        boxData.QuestItems = new List<string>();
                        for (int j = 0; j < arrayDay.Count; j++)
                        {
                            boxData.QuestItems.Add(arrayDay.GetUtfString(j));
                        }
                    }

                    m.BonusBoxes.Add(boxData);
                }
            }

            // Rectangle and circle zones share one Zones list of the base Zone type, with
            // rectangles added first. A missing field keeps the zone's default. Zone centers and
            // angles are stored as received, without the Y flip.
            if (msg.ContainsKey("rectangle-zones"))
            {
                ISFSArray zones = msg.GetSFSArray("rectangle-zones");
                if (m.Zones == null)
                {
                    m.Zones = new List<CharacterManager.Zone>();
                }
                for (int i = 0; i < zones.Count; i++)
                {
                    ISFSObject o = zones.GetSFSObject(i);
                    var zone = new CharacterManager.RectangleZone();
                    if (o.ContainsKey("id"))
                    {
                        zone.Id = o.GetUtfString("id");
                    }
                    if (o.ContainsKey("centerX"))
                    {
                        zone.X = o.GetFloat("centerX");
                    }
                    if (o.ContainsKey("centerY"))
                    {
                        zone.Y = o.GetFloat("centerY");
                    }
                    if (o.ContainsKey("width"))
                    {
                        zone.Width = o.GetInt("width");
                    }
                    if (o.ContainsKey("height"))
                    {
                        zone.Height = o.GetInt("height");
                    }
                    if (o.ContainsKey("angle"))
                    {
                        zone.Angle = o.GetFloat("angle");
                    }
                    m.Zones.Add(zone);
                }
            }

            // Circle zones are appended after any rectangles already in the list.
            if (msg.ContainsKey("circle-zones"))
            {
                ISFSArray zones = msg.GetSFSArray("circle-zones");
                if (m.Zones == null)
                {
                    m.Zones = new List<CharacterManager.Zone>();
                }
                for (int i = 0; i < zones.Count; i++)
                {
                    ISFSObject o = zones.GetSFSObject(i);
                    var zone = new CharacterManager.CircleZone();
                    if (o.ContainsKey("id"))
                    {
                        zone.Id = o.GetUtfString("id");
                    }
                    if (o.ContainsKey("centerX"))
                    {
                        zone.X = o.GetFloat("centerX");
                    }
                    if (o.ContainsKey("centerY"))
                    {
                        zone.Y = o.GetFloat("centerY");
                    }
                    if (o.ContainsKey("radius"))
                    {
                        zone.Radius = o.GetFloat("radius");
                    }
                    m.Zones.Add(zone);
                }
            }

            // Spawn points become Vector3 values on the ground plane: x stays x, the flipped y
            // goes into z, and the vertical component stays 0. With SizeCoordY at 1000, an input
            // of x 20 and y 100 becomes (20, 0, 900).
            if (msg.ContainsKey("powerupSpawnPoints"))
            {
                ISFSArray points = msg.GetSFSArray("powerupSpawnPoints");
                if (m.PowerUpSpawnPoints == null)
                {
                    m.PowerUpSpawnPoints = new List<Vector3>();
                }
                for (int i = 0; i < points.Count; i++)
                {
                    ISFSObject o = points.GetSFSObject(i);
                    var point = Vector3.zero;
                    if (o.ContainsKey("x"))
                    {
                        point.x = o.GetFloat("x");
                    }
                    if (o.ContainsKey("y"))
                    {
                        point.z = GlobalSizeMap.SizeCoordY - o.GetFloat("y");
                    }
                    m.PowerUpSpawnPoints.Add(point);
                }
            }

            // Power-ups keep x as received and flip y; a missing field keeps the PowerUpInfo
            // default.
            if (msg.ContainsKey("powerups"))
            {
                ISFSArray ups = msg.GetSFSArray("powerups");
                if (m.PowerUps == null)
                {
                    m.PowerUps = new List<CharacterManager.PowerUpInfo>();
                }
                for (int i = 0; i < ups.Count; i++)
                {
                    ISFSObject o = ups.GetSFSObject(i);
                    var upInfo = new CharacterManager.PowerUpInfo();
                    if(o.ContainsKey("id"))
                    {
                        upInfo.Id = o.GetUtfString("id");
                    }
                    if (o.ContainsKey("localId"))
                    {
                        upInfo.LocalId = o.GetShort("localId");
                    }
                    if (o.ContainsKey("x"))
                    {
                        upInfo.X = o.GetFloat("x");
                    }
                    if (o.ContainsKey("y"))
                    {
                        upInfo.Y = GlobalSizeMap.SizeCoordY - o.GetFloat("y");
                    }
                    m.PowerUps.Add(upInfo);
                }
            }

            // State listeners are notified last, once the MissionState is fully built.
            foreach (var es in _missionStateListeners)
            {
                es.OnMissionState(m);
            }
        }

        /// <summary>
        /// Turns a per-tick MD message into a MissionDiff. A diff tagged with another mission's mid
        /// is dropped before anything else is parsed, while an untagged diff is accepted. Each
        /// short key names one optional section that is decoded only when present, so a field of m
        /// stays as constructed when its key is absent. Teleport state is updated just before the
        /// diff listeners are called.
        /// </summary>
        private void ProcessMissionDiff(ISFSObject msg)
        {
            var m = new MissionDiff(msg.GetInt("t"));
            // With _missionId at 5, a diff with mid 7 is dropped, while a diff with mid 5 or with
            // no mid is processed.
            if (msg.ContainsKey("mid"))
            {
                if(msg.GetLong("mid") != _missionId)
                {
                    return;
                }
            }

            // Updated only for accepted diffs, after the mission check.
            _lastTime = DateTime.Now.TimeOfDay.TotalMilliseconds;

            if (msg.ContainsKey("b"))
            {
                m.WarBotsProperty = CharacterDiffPropertyListTransformer.ToObject(msg.GetByteArray("b").Bytes);
            }
            if (msg.ContainsKey("a"))
            {
                m.AboriginesProperty = AborigineDiffPropertyListTransformer.ToObject(msg.GetByteArray("a").Bytes);
            }
            if (msg.ContainsKey("s"))
            {
                m.AllShoots = ShootsTransformer.ToObject(msg.GetByteArray("s").Bytes);
            }
            // A missing impact section is logged on every diff that lacks it.
            if (msg.ContainsKey("i"))
            {
                m.ImpactProperty = ImpactDiffPropertyTransformer.ToObject(msg.GetByteArray("i").Bytes);
            }
            else Log.Debug("IMPACT DIFF NOT FOUND");
            if (msg.ContainsKey("r"))
            {
                m.RigsProperty = RigDiffPropertyTransformer.ToObject(msg.GetByteArray("r").Bytes);
            }
            if (msg.ContainsKey("bc"))
            {
                m.ConstructionProperty = CharacterDiffPropertyListTransformer.ToObject(msg.GetByteArray("bc").Bytes);
            }

            // Applied impacts are looked up by id in the static item data and sorted by type. An
            // energy cartridge records the warbot id and impact id, napalm records a ground
            // position and a radius, and any other type is skipped.
            if (msg.ContainsKey("impacts"))
            {
                var impactArray = msg.GetSFSArray("impacts");
                for (int i = 0; i < impactArray.Count; ++i)
                {
                    var obj = impactArray.GetSFSObject(i);
                    var impItem = StaticPropertiesItem.GetImpact(obj.GetUtfString("id"));
                    switch (impItem.Type)
                    {
                        case ImpactType.ENERGY_CARTRIDGE:
                            var eInfo = new MissionDiff.ApplyEnergy();
                            eInfo.WarbotId = obj.GetByte("warbotId");
                            eInfo.ImpactId = obj.GetUtfString("id");
                            m.ApplyImpacts.ListIdBotToEnergyCartridge.Add(eInfo);
                            break;

                        case ImpactType.NAPALM:
                            var nInfo = new MissionDiff.ApplyNapalm();
                            // Napalm Y uses SizeMapY * SizeTile, the same expression ImpactNapalm
                            // sends with, and goes into z with the vertical component at 0.
                            nInfo.Coord = new Vector3(obj.GetFloat("pos.x"), 0, GlobalSizeMap.SizeMapY * GlobalSizeMap.SizeTile - obj.GetFloat("pos.y"));
                            nInfo.Radius = obj.GetInt("radius");
                            nInfo.ImpactId = obj.GetUtfString("id");
                            m.ApplyImpacts.ListCoordNapalm.Add(nInfo);
                            break;

                        default:
                            break;
                    }
                }
            }
            
            // Full state lists for bots, aborigines and rigs can also arrive in a diff; they use
            // the same transformers as ProcessMissionState.
            if (msg.ContainsKey("bots"))
                m.WarBots = WarbotsStateTransformer.ToObject(msg.GetSFSArray("bots"));
            if (msg.ContainsKey("abos"))
                m.Aborigines = AboriginesStateTransformer.ToObject(msg.GetSFSArray("abos"));
            if (msg.ContainsKey("rigs"))
                m.Rigs = RigStateTransformer.ToObject(msg.GetSFSArray("rigs"));
            // Same marker layout and flipping as in ProcessMissionState: a 16-bit count, then
            // fixed-size records from offset 2.
            if (msg.ContainsKey("markers"))
            {
                m.Markers = new List<MarkersDTO>();
                var md = msg.GetByteArray("markers").Bytes;
                int markersSize = Deserializator.ReadShort(md, 0);
                int offset = 2;
                for (int i = 0; i < markersSize; i++)
                {
                    var mr = MarkersDTOTransformer.ToObject(md, offset);
                    if (mr.LandingPoint != null)
                    {
                        mr.LandingPoint.Y = GlobalSizeMap.SizeCoordY - mr.LandingPoint.Y;
                    }

                    if (mr.TargetPoint != null)
                    {
                        mr.TargetPoint.Y = GlobalSizeMap.SizeCoordY - mr.TargetPoint.Y;
                    }

                    if (mr.VisitPoints != null)
                    {
                        foreach (var coord in mr.VisitPoints)
                        {
                            coord.Y = GlobalSizeMap.SizeCoordY - coord.Y;
                        }
                    }

                    if (mr.Path != null)
                    {
                        foreach (var coord in mr.Path.Steps)
                        {
                            coord.Y = GlobalSizeMap.SizeCoordY - coord.Y;
                        }
                    }

                    m.Markers.Add(mr);
                    offset += MarkersDTOTransformer.GetArraySize();
                }
            }

            if (msg.ContainsKey("ac"))
            {
                ISFSArray changesArray = msg.GetSFSArray("ac");
                m.AccountChanges = new List<AccountChangesDTO>();
                for (int i = 0; i < changesArray.Count; i++)
                {
                    AccountChangesDTO acc = AccountChangesDTOTransformer.ToObject(changesArray.GetByteArray(i).Bytes);
                    m.AccountChanges.Add(acc);
                }
            }

            // Visible aborigines are keyed per player, so only this account's entry is read; for
            // account id 42 the key is va42.
            if (msg.ContainsKey("va" + PlayerContext.Account.Id))
            {
                m.VisibleAborigines = msg.GetByteArray("va" + PlayerContext.Account.Id).Bytes;
            }

            // The da, tb and db sections are raw byte arrays passed on without decoding.
            if (msg.ContainsKey("da"))
            {
                m.DeadAborigines = msg.GetByteArray("da").Bytes;
            }

			if (msg.ContainsKey("tb"))
			{
				m.TeleportWarbots = msg.GetByteArray("tb").Bytes;
			}

            if (msg.ContainsKey("db"))
            {
                m.DeadWarbots = msg.GetByteArray("db").Bytes;
            }

            // Each respawned warbot entry gives a local id, health, shield and position, with y
            // flipped; a missing field keeps its default.
            if (msg.ContainsKey("rsb"))
            {
                m.RespawnWarbots = new List<MissionDiff.WarbotRespawn>();
                var sfsObject = msg.GetSFSArray("rsb");
                for (var i = 0; i < sfsObject.Count; ++i)
                {
                    var obj = sfsObject.GetSFSObject(i);
                    var space = new MissionDiff.WarbotRespawn();
                    if (obj.ContainsKey("id"))
                    {
                        space.LocalId = obj.GetByte("id");
                    }
                    if (obj.ContainsKey("hp"))
                    {
                        space.Health = obj.GetInt("hp");
                    }
                    if (obj.ContainsKey("shp"))
                    {
                        space.Shield = obj.GetInt("shp");
                    }
                    if (obj.ContainsKey("x"))
                    {
                        space.X = obj.GetFloat("x");
                    }
                    if (obj.ContainsKey("y"))
                    {
                        space.Y = GlobalSizeMap.SizeCoordY - obj.GetFloat("y");
                    }
                    m.RespawnWarbots.Add(space);
                }
            }

            if (msg.ContainsKey("tasks"))
            {
                m.Tasks = msg.GetByteArray("tasks").Bytes;
            }

            // DirtyCurrentTask marks that this diff carried curtask, so listeners can tell a
            // reported value from the default.
            if (msg.ContainsKey("curtask"))
            {
                m.CurrentTask = msg.GetByte("curtask");
                m.DirtyCurrentTask = true;
            }

            // Events use the same packed layout as markers: a 16-bit count, then fixed-size
            // records from offset 2.
            if (msg.ContainsKey("ev"))
            {
                m.Events = new List<DOEventDTO>();
                var md = msg.GetByteArray("ev").Bytes;
                int evs = Deserializator.ReadShort(md, 0);
                int offset = 2;
                for (int i = 0; i < evs; i++)
                {
                    var mr = DOEventDTOTransformer.ToObject(md, offset);
                    m.Events.Add(mr);
                    offset += DOEventDTOTransformer.GetArraySize();
                }
            }

            // Same alternating box and contents layout as bonusBoxes in ProcessMissionState,
            // stored here as boxes to add.
            if (msg.ContainsKey("ab")) // new bonus boxes
            {
                ISFSArray newBoxes = msg.GetSFSArray("ab");

                m.AddBonusBoxes = new List<CharacterManager.MyBox>();
                for (int i = 0; i < newBoxes.Count; i += 2)
                {
                    var boxData = new CharacterManager.MyBox();
                    boxData.Box = BonusBoxTransformer.ToObject(newBoxes.GetByteArray(i).Bytes);
                    boxData.Box.Position.Y = GlobalSizeMap.SizeCoordY - boxData.Box.Position.Y;

                    ISFSObject o = newBoxes.GetSFSObject(i + 1);
                    if (o.ContainsKey("modules"))
                    {
                        ISFSArray sfsArray = o.GetSFSArray("modules");
                        boxData.Modules = new List<string>();
                        for (int j = 0; j < sfsArray.Count; j++)
                        {
                            var moduleObject = sfsArray.GetSFSObject(j);
                            if (moduleObject.ContainsKey("moduleId"))
                            {
                                boxData.Modules.Add(moduleObject.GetUtfString("moduleId"));
                            }
                            if (moduleObject.ContainsKey("instanceId"))
                            {
                            }
                        }
                    }
                    if (o.ContainsKey("impacts"))
                    {
                        var arrayImp = o.GetSFSArray("impacts");
                        boxData.Impacts = new List<string>();
                        for (int j = 0; j < arrayImp.Count; j++)
                        {
                            var impObject = arrayImp.GetSFSObject(j);
                            if (impObject.ContainsKey("id"))
                            {
                                boxData.Impacts.Add(impObject.GetUtfString("id"));
                            }
                            if (impObject.ContainsKey("count"))
                            {
                            }
                        }
                    }
                    if (o.ContainsKey("premium"))
                    {
                        var arrayDay = o.GetSFSArray("premium");
                        boxData.Premiums = new List<string>();
                        for (int j = 0; j < arrayDay.Count; j++)
                        {
                            boxData.Premiums.Add(arrayDay.GetUtfString(j));
                        }
                    }
                    if (o.ContainsKey("quest-items"))
                    {
                        var arrayDay = o.GetSFSArray("quest-items");
                        boxData.QuestItems = new List<string>();
                        for (int j = 0; j < arrayDay.Count; j++)
                        {
                            boxData.QuestItems.Add(arrayDay.GetUtfString(j));
                        }
                    }

                    m.AddBonusBoxes.Add(boxData);
                }
            }

            // Removed boxes arrive as plain int ids.
            if (msg.ContainsKey("rb")) // removed boxes
            {
                ISFSArray boxes = msg.GetSFSArray("rb");
                m.RemoveBonusBoxes = new List<int>();
                for (int i = 0; i < boxes.Count; i++)
                {
                    int boxId = boxes.GetInt(i);
                    m.RemoveBonusBoxes.Add(boxId);
                }
            }

            // Each pick-up pairs a box id with the byte id of the bot that took it, stored as
            // KeyValuePair(boxId, botId).
            if (msg.ContainsKey("pb"))
            {
                ISFSArray pbs = msg.GetSFSArray("pb");
                m.PickUpBonusBox = new List<KeyValuePair<int, int>>();
                for (int i = 0; i < pbs.Count; i++)
                {
					int boxId = pbs.GetSFSObject(i).GetInt("boxId");
					int botId = pbs.GetSFSObject(i).GetByte("botId");
					m.PickUpBonusBox.Add(new KeyValuePair<int, int>(boxId, botId));
                }
            }

            // Pointers arrive as pairs of ints. The first int packs x in the low 16 bits and y in
            // the high 16 bits, both signed. The second packs the target id in its low byte and
            // the target type in the next byte. For 0x00C80064 and 0x0203, x is 100, y is 200
            // before the flip, TargetId is 3 and TargetType is 2. An odd trailing element is
            // ignored because the loop runs Count / 2 times.
            if (msg.ContainsKey("mcp"))
            {
                var mcpArray = msg.GetSFSArray("mcp");
                // An empty array leaves MainPointers as constructed rather than creating an empty
                // list.
                if (mcpArray.Count > 0)
                {
                    m.MainPointers = new List<MissionDiff.PointerInfo>();
                    for (int i = 0; i < mcpArray.Count / 2; i++)
                    {
                        var l = (int)mcpArray.GetInt(i * 2);
                        var type = mcpArray.GetInt(i * 2 + 1);
                        var x = (short)l;
                        var y = (short)(l >> 16);
                        var prt = new MissionDiff.PointerInfo();
                        prt.Pos = new Vector3(x, 0, GlobalSizeMap.SizeCoordY - y);
                        prt.TargetId = (byte)type;
                        prt.TargetType = (DynamicObjectType)(byte)(type >> 8);
                        m.MainPointers.Add(prt);
                    }
                }
            }

            // Second pointers use the same packing as mcp; the count is logged as half the element
            // count.
            if (msg.ContainsKey("acp"))
            {
                var acpArray = msg.GetSFSArray("acp");
                Debug.Log("acp COUNT=" + acpArray.Count/2f);
                if (acpArray.Count > 0)
                {
                    m.SecondPointers = new List<MissionDiff.PointerInfo>();
                    for (int i = 0; i < acpArray.Count / 2; i++)
                    {
                        var l = (int)acpArray.GetInt(i * 2);
                        var type = acpArray.GetInt(i * 2 + 1);
                        var x = (short)l;
                        var y = (short)(l >> 16);
                        var acp = new MissionDiff.PointerInfo();
                        acp.Pos = new Vector3(x, 0, GlobalSizeMap.SizeCoordY - y);
                        acp.TargetId = (byte)type;
                        acp.TargetType = (DynamicObjectType)(byte)(type >> 8);
                        m.SecondPointers.Add(acp);
                    }
                }
            }

            // Each int packs a local id in its low byte and the countdown in the bits above it;
            // the shift is an arithmetic shift on the int. For 2565 (0x0A05), the local id is 5
            // and the countdown is 10.
            if (msg.ContainsKey("bwfr"))
            {
                var bwfrArray = msg.GetSFSArray("bwfr");
                if (bwfrArray.Count > 0)
                {
                    m.WarbotsRespawnInfo = new List<MissionDiff.WarbotRespawnInfo>();
                    for (int i = 0; i < bwfrArray.Count; i++)
                    {
                        var l = (long)bwfrArray.GetInt(i);
                        var localId = (byte)l;
                        var countdownBeforeRespawn = (int)l >> 8;
                        var wri = new MissionDiff.WarbotRespawnInfo();
                        wri.LocalId = localId;
                        wri.CountdownBeforeRespawn = countdownBeforeRespawn;
                        m.WarbotsRespawnInfo.Add(wri);
                    }
                }
            }

            // Added power-ups use the same fields and y flip as powerups in ProcessMissionState.
            if (msg.ContainsKey("apu"))
            {
                var ups = msg.GetSFSArray("apu");
                if (m.PowerUps == null)
                {
                    m.PowerUps = new List<CharacterManager.PowerUpInfo>();
                }
                for (int i = 0; i < ups.Count; i++)
                {
                    ISFSObject o = ups.GetSFSObject(i);
                    var upInfo = new CharacterManager.PowerUpInfo();
                    if (o.ContainsKey("id"))
                    {
                        upInfo.Id = o.GetUtfString("id");
                    }
                    if (o.ContainsKey("localId"))
                    {
                        upInfo.LocalId = o.GetShort("localId");
                    }
                    if (o.ContainsKey("x"))
                    {
                        upInfo.X = o.GetFloat("x");
                    }
                    if (o.ContainsKey("y"))
                    {
                        upInfo.Y = GlobalSizeMap.SizeCoordY - o.GetFloat("y");
                    }
                    m.PowerUps.Add(upInfo);
                }
            }
            // Removed power-ups are listed by their short local id.
            if (msg.ContainsKey("rpu"))
            {
                ISFSArray boxes = msg.GetSFSArray("rpu");
                m.RemovePowerUps = new List<short>();
                for (int i = 0; i < boxes.Count; i++)
                {
                    short boxId = boxes.GetShort(i);
                    m.RemovePowerUps.Add(boxId);
                }
            }

            // While an evacuation is active, the flag stays on only if this diff's wfe list
            // contains the player's account id. Any diff without that id, including a diff with no
            // wfe key, clears the flag and hides the teleport window.
            if (isActiveTeleport)
            {
                bool isStilDelay = false;
                if (msg.ContainsKey("wfe"))
                {
                    ISFSArray removeModulesArray = msg.GetSFSArray("wfe");
                    if (removeModulesArray.Count > 0)
                    {
                        for (int i = 0; i < removeModulesArray.Count; i++)
                        {
                            long accountId = removeModulesArray.GetLong(i);
                            if (accountId == PlayerContext.Account.Id)
                            {
                                isStilDelay = true;
                                break;
                            }
                        }
                    }
                }
                if (!isStilDelay)
                {
                    isActiveTeleport = false;
                    GameMessageForTeleportation.HideWindow();
                }
            }
            // Diff listeners receive the diff after teleport handling, so the teleport window may
            // already be hidden when they run.
            foreach (var es in _missionDiffListeners)
            {
                es.OnMissionDiff(m);
            }
        }
       
        /// <summary>
        /// actionId and variable are read once and passed to every client action listener.
        /// </summary>
        private void ProcessMissionClientAction(ISFSObject msg)
        {
            var actionId = msg.GetUtfString("actionId");
            var variable = msg.GetUtfString("variable");

            foreach (IMissionClientAction e in _missionClientActionListeners)
            {
                e.OnClientAction(actionId, variable);
            }
        }
        #endregion

        /// <summary>
        /// Sends the given id rather than the stored one, through SendEx.
        /// </summary>
        public void CancelTutorialMission(long missionId)
        {
            var sfsData = new SFSObject();
            sfsData.PutLong("missionId", missionId);
            _connSvc.SendEx(CancelTutorialMissionReq, sfsData);
        }

        /// <summary>
        /// Sets the window callback that ShowWindowResponse invokes for matching messages.
        /// </summary>
        private void RegistrationEntitySystem(Action<string> onShowWindow)
        {
            OnShowWindow = onShowWindow;
        }
        
        /// <summary>
        /// Handles a server request to show a window and ignores messages for another mission.
        /// Otherwise it runs the window callback, switches the camera to battle mode and looks up
        /// the window definition by id. An unknown id is logged and dropped, after the camera has
        /// already switched. A window without a Type is shown as a game dialog whose result goes
        /// back through OnActionGameDialog; a typed window is passed question by question to
        /// _OnActionMessageNira.
        /// </summary>
        private void ShowWindowResponse(ISFSObject obj)
        {
            var windowId = obj.GetUtfString("windowId");
            var missionId = obj.GetLong("missionId");
            Debug.Log("windowId := " + windowId + " missionId := " + missionId);
            if (missionId != _missionId)
            {
                return;
            }


            if (OnShowWindow != null)
            {
                OnShowWindow(windowId);
            }

            CreateScene.Instance.SetCameraMode(CreateScene.GameMode.Battle);
            var modelWindow = EntityWindowXML.GetText(windowId);

            if (modelWindow == null)
            {
                Debug.LogError("WINDOW ID NOT FOUND := " + windowId);
                return;
            }

            if (modelWindow.Type == null)
            {
                GameDialog.ShowGameDialog(windowId, OnActionGameDialog);
            }
            else
            {
                int time = 0;
                // Time text that is not an integer becomes -1; for "30", the hook receives 30.
                if (!Int32.TryParse(modelWindow.Time, out time)) time = -1;
                foreach (QuestionWindowXml questionWindow in modelWindow.Questions)
                {
                    if (_OnActionMessageNira != null)
                    {
                        _OnActionMessageNira(modelWindow.Type, questionWindow.Id, time);
                    }
                }
            }



            Log.Debug("mission.ShowWindow response");
        }

        /// <summary>
        /// Result handler for GameDialog. It sends the window id and the chosen result id, with the
        /// stored mission id, as WindowClosed.
        /// </summary>
        private void OnActionGameDialog(string windowId,string resultId)
        {
            var obj = new SFSObject();
            obj.PutLong("missionId",_missionId);
            obj.PutUtfString("windowId", windowId);
            obj.PutUtfString("resultId",resultId);
            _connSvc.SendEx(WindowClosedReq, obj);
            Log.Debug("mission.WindowClosed Send");
        }

        /// <summary>
        /// Sends a formation as one entry per warbot: its name and the offset at the same index in
        /// keys, with Key as dx and Value as dy. keys must hold at least as many entries as
        /// warbots, or the indexer throws ArgumentOutOfRangeException; extra keys are ignored.
        /// Offsets are sent without the Y flip used for map positions, and the BotsShapeDone
        /// confirmation is only logged.
        /// </summary>
        public void SetBotsShape(long missionId, List<string> warbots, List<KeyValuePair<float, float>> keys)
        {
            var sfsData = new SFSObject();
            var shape = new SFSArray();
            for (int i = 0; i < warbots.Count; i++)
            {
                var data = new SFSObject();
                data.PutUtfString("botName", warbots[i]);
                data.PutFloat("dx", keys[i].Key);
                data.PutFloat("dy", keys[i].Value);
                shape.AddSFSObject(data);
            }
            sfsData.PutLong("missionId", missionId);
            sfsData.PutSFSArray("shape", shape);
            _connSvc.SendEx(SetBotsShapeReq, sfsData);
            Log.Debug("mission.SetBotsShape Send");
        }

        /// <summary>
        /// SelectedAborigin, SelectedWarbot and SelectedConstruction each send one byte id plus the
        /// stored mission id through SendEx and log the send.
        /// </summary>
        public void SelectedAborigin(byte aboId)
        {
            var obj = new SFSObject();
            obj.PutByte("aboId", aboId);
            obj.PutLong("missionId", _missionId);
            _connSvc.SendEx(SelectedAborigeneReq, obj);
            Log.Debug("mission.SelectedAborigene Send");
        }

        public void SelectedWarbot(byte warbotId)
        {
            var obj = new SFSObject();
            obj.PutByte("warbotId", warbotId);
            obj.PutLong("missionId", _missionId);
            _connSvc.SendEx(SelectedWarbotReq, obj);
            Log.Debug("mission.SelectedWarbot Send");
        }

        public void SelectedConstruction(byte constructionId)
        {
            var obj = new SFSObject();
            obj.PutByte("constructionId", constructionId);
            obj.PutLong("missionId", _missionId);
            _connSvc.SendEx(SelectedConstructionReq, obj);
            Log.Debug("mission.SelectedConstruction Send");
        }
    }
}
