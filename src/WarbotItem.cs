/*
 * Draws one warbot tile in a list. Init stores the warbot data, shows its name and refreshes the
 * sprites. Selected swaps the frame sprite and toggles the border. A click passes the tile to
 * OnSelectItem, which the owning list sets.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;

public class WarbotItem : MonoBehaviour {

	public UISprite Base;
	public UISprite Border;
	public UISprite Task;
	public UISprite State;
	public UISprite UnderConstruction;

	public UILabel Name;

	private bool _selected = false;

	public System.Action<WarbotItem> OnSelectItem;

	public WarbotComplexInfo complexInfo;

	public bool Selected {
		get {
			return _selected;
		}
		set {
			_selected = value;
			UpdateBaseSprite();
		}
	}

	/// <summary>
	/// Does nothing when no handler has been set.
	/// </summary>
	public void OnClick(){
		if (OnSelectItem != null){
			OnSelectItem(this);
		}
	}

	public void UpdateBaseSprite(){
		string value = null;
		if (_selected){
			value = "frame_for_robot_select_01";
			NGUITools.SetActiveSelf(Border.gameObject, true);
		} else{
			value = "frame_for_robot_basic_00";
			NGUITools.SetActiveSelf(Border.gameObject, false);
		}
		Base.spriteName = value;
	}

	public void UpdateStateSprite(){
		// Hidden first, so every status other than under construction leaves this marker off.
		NGUITools.SetActiveSelf(UnderConstruction.gameObject, false);

		string value = null;
		switch(complexInfo.warbotInfo.Status){
		// Returns early, so the State sprite keeps whatever it showed before.
		case WarbotStatus.UNDER_CONSTRUCTION:
			NGUITools.SetActiveSelf(UnderConstruction.gameObject, true);
			return;
		case WarbotStatus.ON_MISSION:
			value = "pic_PvE";
			break;
		case WarbotStatus.RENT:
			value = "pic_rent";
			break;
		case WarbotStatus.REPAIR:
			value = "pic_repair";
			break;
		}

		// A status with no case leaves value null, and that null is what gets written here.
		State.spriteName = value;
	}

	public void UpdateTaskSprite(){
	}

	public void Init(WarbotComplexInfo warbotComplexInfo){
		this.complexInfo = warbotComplexInfo;
		Name.text = warbotComplexInfo.warbot.Name;

		UpdateBaseSprite();
		UpdateStateSprite();
		UpdateTaskSprite();
	}
}
