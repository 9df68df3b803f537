/*
 * Shows one impact set slot: a base sprite plus a border and a line, both visible only while State
 * is true.
 */
using UnityEngine;

public class ImpactSetController : MonoBehaviour {

	public UISprite Base;
	public UISprite Border;
	public UISprite Line;

	private bool _state;

	// Use this for initialization
	public void Start () {

	}

	public bool State {
		get {
			return _state;
		}
		set {
			_state = value;
			UpdateStateSprite();
		}
	}

	public void Init(string baseSpriteName, bool state){
		this.Base.spriteName = baseSpriteName;
		// Writes the field directly and then refreshes once, which has the same effect as the
		// State setter.
		this._state = state;
		UpdateStateSprite();
	}

	public void UpdateStateSprite (){
		NGUITools.SetActiveSelf(Border.gameObject, _state);
		NGUITools.SetActiveSelf(Line.gameObject, _state);
	}
}
