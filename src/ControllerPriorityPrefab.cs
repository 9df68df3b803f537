/*
 * UI priority marker that tints its skull sprite with one of six colors and toggles a selection
 * highlight; Init sets the color, clears the selection and applies the tint.
 */
using UnityEngine;

public class ControllerPriorityPrefab : MonoBehaviour
{
	public enum PriorityColor{
		Red,
		Pink,
		Orange,
		Yellow,
		Blue,
		White,
	}
	
	public GameObject PrioritySelect;
	public GameObject PrioritySkull;
	public PriorityColor priorityColor;
	
	public void Init(PriorityColor color){
		priorityColor = color;
		Select = false;
		SetColor();
	}
	
	public void SetColor(){
		Color newColor = Color.white;
		switch(priorityColor){
			case PriorityColor.Red:
				newColor = new Color32(255, 40, 40, 255);
			break;
			case PriorityColor.Pink:
				newColor = new Color32(193, 59, 255, 255);
			break;
			case PriorityColor.Orange:
				newColor = new Color32(255, 132, 0, 255);
			break;
			case PriorityColor.Yellow:
				newColor = new Color32(252, 220, 17, 255);
			break;
			case PriorityColor.Blue:
				newColor = new Color32(80, 142, 255, 255);
				break;
			case PriorityColor.White:
				newColor = Color.white;
			break;
		}
		// PrioritySkull must carry a UISprite, and any enum value outside the switch stays white.
		PrioritySkull.GetComponent<UISprite>().color = newColor;
	}
	public bool _select;
	public bool Select{
		get{
			return _select;
		}
		// The setter shows or hides PrioritySelect to match, so writing _select directly leaves
		// the highlight out of step.
		set{
			_select = value;
			NGUITools.SetActive(PrioritySelect, _select);
		}
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
