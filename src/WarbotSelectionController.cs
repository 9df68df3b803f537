/*
 * A popup for choosing one warbot from a grid. Show builds the items only on its first call and
 * then activates the window. Clicking an item moves the highlight to it. Accept passes the
 * highlighted warbot's data to OnSelectWarbot, Cancel calls OnCancelSelection, and both then hide
 * the window.
 */
using System.Collections.Generic;
using UnityEngine;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;

public class WarbotSelectionController : MonoBehaviour {

	public UIGrid Container;

	public UILabel Specs;
	public UILabel Groups;

	public GameObject Accept;
	public GameObject Cancel;

	private WarbotItem _selected;

	public GameObject Prefab;

	public System.Action<WarbotComplexInfo> OnSelectWarbot;
	public System.Action OnCancelSelection;

	private bool _inited = false;

	public void Start(){
		UIEventListener.Get(Accept).onClick = delegate (GameObject go) {
			OnAcceptWarbot();
		};

		UIEventListener.Get(Cancel).onClick = delegate (GameObject go) {
			OnCancel();
		};
        Log.Debug("Start WarbotSelectionController component");
	}

	public void OnAcceptWarbot(){
		// With nothing highlighted, Accept just hides the window without calling the handler.
		if (OnSelectWarbot != null && _selected != null){
			OnSelectWarbot(_selected.complexInfo);
		}
		Hide ();
	}

	public void OnCancel(){
		if (OnCancelSelection != null){
			OnCancelSelection();
		}
		Hide ();
	}

	public void Show(){
        Log.Debug("try to show warbot selection window");
		// The _inited flag stops later Show calls from adding the items again.
		if (!_inited){
            Log.Debug("init warbot selection window");
			// testing
			List<WarbotComplexInfo> lst = new List<WarbotComplexInfo>();
			// Builds four entries named robot #0 to #3, each with the status at its index cast to
			// WarbotStatus. AddRange then appends the list to itself, giving eight items that
			// share four data objects.
			for (int i=0; i<4; i++){
				WarbotComplexInfo wbInfo = new WarbotComplexInfo();
				Warbot wb = new Warbot();
				wb.Name = "robot #" + i;
				wbInfo.warbot = wb;

				WarbotInfo info = new WarbotInfo();
				info.Name = wb.Name;
				info.Status = (WarbotStatus)i;
				wbInfo.warbotInfo = info;

				lst.Add(wbInfo);
			}
			lst.AddRange(lst);

			Init(lst);
			_inited = true;
		}
		NGUITools.SetActiveSelf(gameObject, true);
	}

	public void Hide(){
        Log.Debug("try to hide warbot selection window");
		NGUITools.SetActiveSelf(gameObject, false);
	}

	public void OnWarbotItemSelect(WarbotItem wbi){
        Log.Debug("selected = '{0}'", wbi);

        // Clicking the item that is already highlighted changes nothing.
        if (wbi == _selected){
			return;
        }

        if (_selected != null){
            _selected.Selected = false;
        }

        _selected = wbi;
        _selected.Selected = true;
    }

	/// <summary>
	/// Each call adds new children without removing the ones already there.
	/// </summary>
	public void Init(List<WarbotComplexInfo> warbots){
		
		foreach (WarbotComplexInfo info in warbots){
			GameObject child = NGUITools.AddChild(Container.gameObject, Prefab);
			WarbotItem wbItem = child.GetComponent<WarbotItem>();
			wbItem.Init(info);
			// Every item reports its clicks here, so this controller alone decides which item is
			// highlighted.
			wbItem.OnSelectItem = OnWarbotItemSelect;
		}

		Container.Reposition();
    }
}
