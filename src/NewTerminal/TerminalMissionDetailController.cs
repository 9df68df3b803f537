/*
 * Fills and toggles the mission detail panel. Show loads one mission type into a MissionDetail
 * helper, copies its title, brief and description into the labels, shows the quest giver's
 * portrait, name and faction, then activates the panel; Hide deactivates it.
 */
using UnityEngine;

using Net.Galreto.Warbots.Model;


namespace NewTerminal {
	public class TerminalMissionDetailController : MonoBehaviour {

		public UILabel Title;

		public UITexture GiverPortrait;

		public UILabel GiverInfo;

		public UILabel MissionBrief;

		public UILabel MissionDescription;

		private MissionDetail missionDetail;

		public TerminalMissionDetailController() {
			if (missionDetail == null) {
				missionDetail = new MissionDetail();
			}
		}

		public void Show(MissionTypeDTO mission) {
			missionDetail.Init(mission);

            var md = MissionDesctiptions.GetMissionDescription(mission);
           
            MissionBrief.text = missionDetail.MissionBrief;
            
            Title.text = missionDetail.Title;
			MissionDescription.text = missionDetail.MissionDescription;
			
            var questGiver = MissionDesctiptions.GetQuestGiver(mission);
			UpdateQuestGiverInfo(questGiver);

			NGUITools.SetActiveSelf(gameObject, true);
		}

		private void UpdateQuestGiverInfo(Descriptions.QuestGiver questGiver) {
			// The portrait is looked up by giver id under Resources; a missing or non-texture
			// asset yields null and clears the portrait.
			var tex = Resources.Load("UI/Atlass/Portraits/" + questGiver.Id) as Texture;
			GiverPortrait.mainTexture = tex;
			GiverInfo.text = string.Format("{0}\n{1}", questGiver.Name, questGiver.Faction);
		}

		public void Hide() {
			NGUITools.SetActiveSelf(gameObject, false);
		}
	}
}
