/*
 * Represents one mount slot in the UI: it holds the module placed there, swaps the frame sprite
 * between selected, normal and disabled states, and draws the module icon under Model. Configure
 * enables the slot only when its FixPoint name occurs in the given position string.
 */
using Net.Galreto.Warbots.GameObjectFactory;
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class FixPosInfo : MonoBehaviour {

    public string FixPoint;

    public UISprite Base;

	public LevelValue Level;

    public UISlider Progress;

	public Transform Model;

	public WarehouseItem _module;

	private bool _selected;

	private bool _disabled;

	public bool Selected
	{

		get { return _selected; }
		set
		{ 
			_selected = value;
			this.Base.spriteName = _selected ? "frame_for_item_01" : "frame_for_item_00";
		}
	}

	public bool Disabled
	{
		get { return this._disabled; }
		set
		{
			this._disabled = value;
			// Enabling resets the frame to the selected sprite, which is why Configure sets
			// Selected to false afterwards to show the normal frame.
			this.Base.spriteName = _disabled ? "frame_for_item_03" : "frame_for_item_01";
			NGUITools.SetActiveSelf(Level.gameObject, !this._disabled);
			NGUITools.SetActiveSelf(Progress.gameObject, !this._disabled);
		}
	}

	public bool Empty
	{
		get { return this._module == null; }
		set
		{ 
			if (value)
			{
			    this._module = null;
			}
		    // Setting Empty to false keeps the module; the reset of level, progress and icon runs
		    // only when no module is held.
		    if (this._module == null)
			{
				this.Level.Value = 0;
				this.Progress.sliderValue = 0f;
				if (this.Model.childCount > 0)
				{
					for (int i = 0; i < this.Model.childCount; i++)
					{
						Destroy(this.Model.GetChild(i).gameObject);
					}
				}
			}
		}
	}



	public bool Configure (string fixPositions)
	{

		// Contains is a substring test, so a FixPoint "L1" also matches a string containing "L10".
		if (!fixPositions.Contains(FixPoint)) {
			this.Disabled = true;
			return false;
		}
		Disabled = false;
		this.Selected = false;
		return true;



	}

	public void Init(WarehouseItem item)
	{

		this._module = item;
		if (item != null)
		{
		    // The icon size is 70% of the frame's Y scale.
		    GameObjectFactory.GetIconModule(item.ModuleId, this.Base.transform.localScale.y * 0.7f, Model, false);
		}
	}
}
