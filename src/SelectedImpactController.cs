/*
 * Shows a chosen impact: setting ImpactIcon puts the icon's normal sprite on the base, and setting
 * State shows or hides the border.
 */
using UnityEngine;

public class SelectedImpactController : MonoBehaviour {

	public UISprite Base;
	public UISprite Border;

	private ImpactIcon _impactIcon;

	/// <summary>
	/// Changed only through State, whose setter also refreshes the border.
	/// </summary>
	private bool _state;

	public ImpactIcon ImpactIcon {
		get{
			return this._impactIcon;
		}
		set {
			this._impactIcon = value;
			UpdateImpactIcon();
		}
	}

	public bool State {
		get {
			return _state;
		}
		set {
			_state = value;
			UpdateBorder();
		}
	}

	public void UpdateBorder(){
		NGUITools.SetActiveSelf(Border.gameObject, _state);
	}

	public void UpdateImpactIcon(){
		Base.spriteName = _impactIcon.Normal;
	}
	
}
