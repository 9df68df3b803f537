/*
 * Extends HUDText with a sprite tinted by the color that CreateScene.ColorsDangerType gives for a
 * danger type.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;

public class HUDTextConstruction : HUDText
{
	public UISprite DangerType;

	public void SetDangerType(Net.Galreto.Warbots.Model.DangerType dangerType)
	{
		Color mColor = Color.white;
		CreateScene.ColorsDangerType.TryGetValue(dangerType, out mColor);
		
		if ( DangerType != null )
			DangerType.color = mColor;
	}
}
