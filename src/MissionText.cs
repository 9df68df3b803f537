/*
 * Fills the mission name, brief and description labels from a MissionTypeDTO through a
 * MissionDetail. When panel is set, it also moves the two text labels into that table so they
 * scroll with it.
 */
using UnityEngine;
using HalfMode;
using NewTerminal;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Model;

public class MissionText : MonoBehaviour {
	public UILabel Task;
    public UILabel TextMission;
    public UITable panel;
		
	public UILabel MissionName;
	
	/// <summary>
	/// Being readonly, this can only be assigned in the constructor, where it is still null and so
	/// always gets created.
	/// </summary>
	private readonly MissionDetail _missionDetail;
	
	public MissionText()
	{
        if (_missionDetail == null)
        {
            _missionDetail = new MissionDetail();
        }
	}
	
	void Start () {

	}
	
	public void SetText(MissionTypeDTO mission)
	{
		if (mission == null) {
			return;
		}
		_missionDetail.Init(mission);
		MissionName.text = _missionDetail.Title;
		
		Task.text = _missionDetail.MissionBrief;
		TextMission.text = _missionDetail.MissionDescription;
		
		if(panel != null){
			panel.Reposition();
			
			Task.transform.parent = panel.transform;
			TextMission.transform.parent = panel.transform;
			
			// The table is repositioned again after the labels are reparented so that it lays them
			// out.
			panel.Reposition();
			
			// UIDragPanelContents lets a drag on the text scroll the panel.
			TextMission.gameObject.AddComponent<UIDragPanelContents>();
			Task.gameObject.AddComponent<UIDragPanelContents>();
		}
	}

	void Update () {
	
	}
}
