/*
 * Shows whether this item is selected by switching the Base frame sprite in the Selected setter;
 * Init does nothing.
 */
using UnityEngine;

public class ArtifactItemController : MonoBehaviour {

    public UISprite
        ArtifactSprite
        ;
    public UILabel
        Title
        ;
	public UISprite
		Base
		;

	public bool
		Selected
	    {
		get 
		{
			return _selected;
		}
		set {
			_selected = value;
			Base.spriteName = _selected ? "frame_for_item_01" : "frame_for_item_00";
		}
	}

	private bool
		_selected
		;

    public void Init() {
    }
}
