/*
 * Shows a panel listing available impacts and reports the user's choice through callbacks the
 * caller passes in. Show stores the select and cancel callbacks, fills the list, preselects its
 * first entry and only then activates the panel. Each selection in the list refreshes the name and
 * description labels. The select button passes on the current choice, the cancel button signals a
 * cancel, and Hide just deactivates the object.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;

public class ImpactSelectionPanelController : MonoBehaviour {

	/// <summary>
	/// The item the list last reported; the select button hands this on, and it stays null until
	/// the list reports an item.
	/// </summary>
	private ImpactItem _selected;

	public UILabel ImpactName;
	public UILabel ImpactDescr;
	public UILabel ImpactSpecs;

	public AvailableImpactList ImpactList;

	public GameObject SelectButton;
	public GameObject CancelButton;

	private System.Action<ImpactItem> _onSelectImpactHandler;
	private System.Action _onSelectImpactCancelHandler;

	public void Show(System.Collections.Generic.List<ImpactDTO> availableImpacts, System.Action<ImpactItem> onSelectImpact, System.Action onSelectImpactCancel){
		_onSelectImpactHandler = onSelectImpact;
		_onSelectImpactCancelHandler = onSelectImpactCancel;
		ImpactList.Init(availableImpacts);
		// The handler is set before SelectFirst, so any selection that call reports is delivered
		// to ImpactItemSelected.
		ImpactList.OnSelectImpactItem = ImpactItemSelected;
		ImpactList.SelectFirst();

		// onClick is assigned, not added to, so calling Show again replaces these handlers instead
		// of stacking them.
		UIEventListener.Get(SelectButton).onClick = delegate(GameObject go) {
			SelectButtonClicked();
		};
		UIEventListener.Get(CancelButton).onClick = delegate(GameObject go) {
			CancelButtonClicked();
		};
		NGUITools.SetActiveSelf(gameObject, true);
	}

	private void SelectButtonClicked(){
		if(_onSelectImpactHandler != null){
			_onSelectImpactHandler(_selected);
		}
	}

	private void CancelButtonClicked(){
		if(_onSelectImpactCancelHandler != null){
			_onSelectImpactCancelHandler();
		}
	}

	public void ImpactItemSelected(ImpactItem item){
		_selected = item;
		ImpactDescription impactDesc = _selected.ImpactDescription;
		ImpactName.text = impactDesc.Name;
		ImpactDescr.text = impactDesc.Description;
	}

	public void Hide(){
		NGUITools.SetActiveSelf(gameObject, false);
	}
}
