/*
 * Shows a scrolling credits screen. Start fills the label from the credits XML and wires up the
 * link and exit buttons, and Show resets the scroll. Update moves the text up, and FixedUpdate
 * lays out the image, background and clip area again whenever the screen size from the anchors
 * changes.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Server;

public class CreditsController : MonoBehaviour {

	public GameObject TopLeft;
	public GameObject BottomRight;
	public GameObject ExitButton;
	public GameObject Texture;
	public GameObject Background;
	public GameObject Panel;
	
	public GameObject LabelURL;
	public GameObject CreditsLabel;
	
	private Vector3 SizeWidget = Vector3.zero;
	
	private float currentTime;
	private float speedCredits = 8.0f;
	// Use this for initialization
	void Start () {	
	
		UIEventListener.Get(LabelURL).onClick = OnClickURL;
		UIEventListener.Get(ExitButton).onClick = OnClickExitButton;
		
		CreditsLabel.GetComponent<UILabel>().text = CreditsXML.GetCredits().ToDescription();
		currentTime = 0.0f;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		currentTime = 0.0f;
		Vector3 position = CreditsLabel.transform.localPosition;
		position.y = 0;
		CreditsLabel.transform.localPosition = position;
	}
	
	void OnClickExitButton (GameObject go)
	{
		gameObject.SetActive(false);
	}
	
	void OnClickURL (GameObject go)
	{
		Application.OpenURL("www.credits-site.example");
	}
	
	// Update is called once per frame
	void Update () {
		float frameAmountTime = 0.5f;
		// Time is scaled by speedCredits and spent in 0.5 steps, with at most one unit of movement
		// per frame; at 60 frames a second each frame adds about 0.13, so the text rises roughly
		// 16 units a second.
		currentTime += Time.deltaTime*speedCredits;
		if(currentTime < frameAmountTime){
			return;
		}
		currentTime -= frameAmountTime;
		
		Vector3 position = CreditsLabel.transform.localPosition;
		position.y ++;
		CreditsLabel.transform.localPosition = position;
	}
	
	void FixedUpdate()
	{
		// The size is the sum of the two corner anchors' distances from the local origin.
		float sizeX = Mathf.Abs(this.TopLeft.transform.localPosition.x) + Mathf.Abs(this.BottomRight.transform.localPosition.x);
		float sizeY = Mathf.Abs(this.TopLeft.transform.localPosition.y) + Mathf.Abs(this.BottomRight.transform.localPosition.y);
		
		if(sizeX != SizeWidget.x || sizeY != SizeWidget.y)
		{
			
			SizeWidget = new Vector3(sizeX,sizeY,1);
			
			Recalculate();
		}
	}
	
	private void Recalculate()
	{
		float imageWidth = this.Texture.transform.localScale.x;
		// The texture is scaled to the widget width while keeping its aspect ratio: a 400 by 100
		// texture on an 800-wide widget gives 200 percent and a height of 200.
		float imageScalePercent = this.SizeWidget.x / (imageWidth/100);
		
		//Image resize
		float heightImage = this.Texture.transform.localScale.y/100 * imageScalePercent;

		this.Texture.transform.localScale = new Vector3(this.SizeWidget.x, heightImage,1);
		
		
		
		float minHeigthBackground = Mathf.Abs(Texture.transform.localPosition.y) + heightImage;
		
		
		// The background takes two thirds of the width, centred, starting just under the image and
		// leaving 70 units below.
		float widthBackground = SizeWidget.x/1.5f;
		float heigthBackground = SizeWidget.y - (minHeigthBackground+70);
		
		float topLeftX = this.SizeWidget.x/2 - widthBackground/2;
		float topLeftY = minHeigthBackground;
		
		Background.transform.localPosition = new Vector3(topLeftX, -topLeftY,0);
		Background.transform.localScale = new Vector3(widthBackground, heigthBackground,1);
		
		int deltaClipYOnTop = 20;
		
		
		// The clip rectangle is centred on the background, with its height reduced by 20 units.
		Panel.GetComponent<UIPanel>().clipRange = new Vector4(topLeftX + widthBackground/2, -(topLeftY + heigthBackground/2), widthBackground, heigthBackground-deltaClipYOnTop);
	}
}
