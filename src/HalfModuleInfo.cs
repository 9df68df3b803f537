/*
 * One item tile in the half-mode panels: Init binds a WarehouseItem and fills the icon, title and
 * count, Selected swaps the frame sprite, and OnClick passes the tile's GameObject to
 * OnClickAction.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class HalfModuleInfo : MonoBehaviour
{
	public UIAtlas ImpactsAtlas;
	public UIAtlas ArtifactsAtlas;

	public  Action<GameObject> OnClickAction;

	public UISprite Image;
	public UILabel Title;
	public UISprite Base;
	public UILabel TextCount;	
	
	private bool _selected;
	public WarehouseItem _module;
	
	public bool Selected
	{
		get {
			return _selected;
		}
		
		set {
			_selected = value;
			Base.spriteName = _selected ? "popup_frame_for_item_01" : "popup_frame_for_item_00";
		}
	}
	
	public void Init(WarehouseItem module, bool showTitle)
	{
		_module = module;
		
		if(showTitle)
		{
			Title.text = module.Name;
		}
		NGUITools.SetActiveSelf(Title.gameObject, showTitle);

		// Only impacts set the icon, count and image visibility. For an impact, the title text is
		// replaced by the impact description's name even when the title is hidden.
		if(module.IsImpact)
		{
			Image.atlas = ImpactsAtlas;
			
			Image.spriteName = Impacts.GetIconById(module.Id);
			Title.text = Impacts.GetImpactDescriptionById(module.Id).Name;
			
			TextCount.text = module.Count.ToString();
			NGUITools.SetActiveSelf(Image.gameObject, true);
		}
	}
	
	public void OnClick()
	{
		if(OnClickAction != null){
			OnClickAction(gameObject);
		}
	}
}
