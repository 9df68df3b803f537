/*
 * Places a label and a sprite side by side, in either order, and aligns the pair left, right or
 * centred inside the width given by Base's local x scale. FixedUpdate caches that scale and calls
 * Reposition only when it changes, so a change to the text alone does not move anything until
 * Base's scale changes.
 */
using UnityEngine;

public class CenterLabelAndImage : MonoBehaviour {

	public enum PositionImg
	{
		Left,Right
	}
	public enum PositionWidget
	{
		Left,Right,Center
	}

	public PositionImg positionImg;
	public PositionWidget positionWidget;

	public Transform Base;
	public UILabel Text;
	public UISprite Image;
	/// <summary>
	/// Gap in local units between the image and the text.
	/// </summary>
	public float offset = 10;
	/// <summary>
	/// Margin from the widget edge, used only for Left and Right alignment.
	/// </summary>
	public float offsetWidget = 20;



	private Vector3 SafeSize = Vector3.zero;




	// Use this for initialization
	void Start ()
	{
	
	
	}
	

	void FixedUpdate ()
	{
		if(Base == null)
		{
			return;
		}
		if(SafeSize != Base.localScale)
		{
			SafeSize = Base.localScale ;
			Reposition ();
		}
	}



	void Reposition()
	{
		if(Base == null || Text == null || Image == null)
		{
			return;
		}

		// Text width is the label's relative width times its x scale; the sprite's width is taken
		// as its x scale alone.
		float textSize = Text.relativeSize.x*Text.transform.localScale.x;
		float imageSize = Image.transform.localScale.x;
		// Worked example: text 80, offset 10, image 30 gives sumSize 120; with widgetWidth 200,
		// Center starts at 100 - 60 = 40 and Right starts at 200 - (120 + 20) = 60.
		float sumSize = textSize + offset + imageSize;




		float widgetWidth = SafeSize.x;

		float startPosImg;
		float startPosText;
		
		// символ перед текстом и это центр

		if(positionImg == PositionImg.Left)
		{


			if(positionWidget == PositionWidget.Center )
			{
				startPosImg =  widgetWidth/2 - sumSize/2;
			}
			else if(positionWidget == PositionWidget.Left)
			{
				startPosImg =  offsetWidget;
			}
			else
			{
				startPosImg = widgetWidth - (sumSize + offsetWidget);
			}
			
			// The image comes first, so the text starts after the image and the gap: 40 + 30 + 10
			// = 80 in the centred example.
			startPosText = startPosImg + imageSize + offset;
		}
		else
		{
			if(positionWidget == PositionWidget.Center )
			{
				startPosText =  widgetWidth/2 - sumSize/2;
			}
			else if(positionWidget == PositionWidget.Left)
			{
				startPosText =  offsetWidget;
			}
			else
			{
				startPosText = widgetWidth - (sumSize + offsetWidget);
			}
			
			// The text comes first, so the image starts after the text and the gap: 40 + 80 + 10 =
			// 130 in the centred example.
			startPosImg = startPosText + textSize + offset;

		}




		
		Vector3 posText = Text.transform.localPosition;
		// The x values are assigned directly: the text gets startPosText and the image gets
		// startPosImg.
		posText.x = startPosText; 
		Vector3 posImg = Image.transform.localPosition;
		posImg.x = startPosImg;
		
		
		
		Text.transform.localPosition = posText;
		Image.transform.localPosition = posImg;
	}
	
}
