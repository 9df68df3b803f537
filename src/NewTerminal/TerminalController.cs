/*
 * Runs the mission terminal screen. Start requires a logged-in game connection, wires the accept
 * buttons and the mission list callbacks, hides the detail panel, requests the available mission
 * types and fills the list when they arrive, then shows the running-missions panel. Selecting an
 * item shows its details in place of that panel, and the info button swaps them back and clears
 * the selection. Accepting, by button or double click, stores the mission type in TempStorage and
 * loads the MissionPreparation scene, while OnStartMission stores a mission id and loads Battle
 * instead.
 */
using System.Collections;
using System.Collections.Generic;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Server.Connection;

using UnityEngine;

using Logger = Net.Galreto.Warbots.Logger.Log;

namespace NewTerminal {

	public class TerminalController : MonoBehaviour {

		public TerminalMissionItemsController MissionsList;

		public TerminalMissionDetailController MissionDetail;

		public UnityEngine.GameObject AcceptSelectedMissionBtn;

		public UnityEngine.GameObject AcceptMissionInfoBtn;

        public TerminalMissionInfo MissionInfo;

		private MissionTypeDTO _selectedMission;

		private void Start() {

			// In a tutorial, the key is initialised from a coroutine, and TutorialController is
			// given this screen's init-key callback, which does nothing.
			if (Context.IsActiveTutorial) {
				StartCoroutine(Wait(0));
				Context.ServiceGO.GetComponent<TutorialController>().OnActionInitTutorialKey = OnActionInitTutorialKey;
			}

			var connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
			if (!connection.IsLogined) {
				// Start throws here when the game connection isn't logged in, so none of the
				// wiring below happens.
				throw new System.SystemException("not logined");
			}

			// The accept handler ignores the clicked object, so it is wrapped in a delegate that
			// matches the listener's signature.
			UIEventListener.Get(AcceptSelectedMissionBtn).onClick = delegate { AcceptSelectedMission();};
			UIEventListener.Get(AcceptMissionInfoBtn).onClick = AcceptMissionInfo;

			MissionsList.OnItemSelected = OnMissionSelect;
			MissionsList.OnItemDoubleSelected = OnItemDoubleSelected;

			MissionDetail.Hide();



			var terminalService = connection.TerminalService;
			terminalService.GetAvailableMissionTypes(MissionTypesReceived);

            MissionInfo.Init();
            MissionInfo.Show();
		}

		private void MissionTypesReceived(List<MissionTypeDTO> missions) {
			MissionsList.Init(missions);
		}

		private void AcceptSelectedMission() {
			// Nothing happens until OnMissionSelect has stored a selection; a double click goes
			// through OnItemDoubleSelected instead.
			if (_selectedMission != null) {
				if (Context.IsActiveTutorial) {
					if (Context.CurrentTutorial == TutorialController.eTutorial.TERMINAL_1_SELECT_MISSION) {
						Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1);
					}
				}
				TempStorage.Put_MissionTypeDTO(_selectedMission);
				Application.LoadLevel("MissionPreparation");
			}
		}

		private void AcceptMissionInfo(GameObject go) {
			MissionInfo.Show();
			MissionDetail.Hide();
            MissionsList.ClearSelectItem();
		}

		private void OnMissionSelect(MissionTypeDTO dto) {
			_selectedMission = dto;
			MissionDetail.Show(dto);
			MissionInfo.Hide();
		}

		private void OnItemDoubleSelected(MissionTypeDTO missionTypeDto) {
			// Like the accept button, a double click goes straight to preparation, advancing the
			// tutorial key from the mission-select step.
			if (Context.IsActiveTutorial && Context.CurrentTutorial == TutorialController.eTutorial.TERMINAL_1_SELECT_MISSION) {
				Context.ServiceGO.GetComponent<TutorialController>().SetTutorialKey(TutorialController.eTutorial.PREPARATION_MISSION_1);
			}
			TempStorage.Put_MissionTypeDTO(missionTypeDto);
			Application.LoadLevel("MissionPreparation");
        }

		public void OnStartMission(CurrentMissionDTO startedMission) {
			Logger.Debug("mission started = {0}", startedMission.MissionId);
			TempStorage.Put_MissionId(startedMission.MissionId);
			Application.LoadLevel("Battle");
		}

		public void OnMissionStartError(List<MissionRestriction> rests){
			Logger.Warn("can't start mission, restrictions = {0}", rests.Count);
		}

		private void OnActionInitTutorialKey() {
		}

		/// <summary>
		/// Even with 0 seconds the coroutine yields once, so InitTutorialKey runs after Start has
		/// returned.
		/// </summary>
		public IEnumerator Wait(float time) {
			yield return new WaitForSeconds(time);
			Context.ServiceGO.GetComponent<TutorialController>().InitTutorialKey();
		}
	}
}
