/*
 * Plays an intro as a sequence of frames taken from MovieXML. Each frame supplies a background
 * picture, subtitle text and a duration. The sequence advances when the picture is clicked or the
 * frame's time runs out. The skip button, or running past the last frame, loads the "Bridge"
 * scene. FixedUpdate also re-lays out the picture and the subtitle band whenever the corner
 * markers move. It forces that re-layout every five seconds as well.
 */
using System;
using Net.Galreto.Warbots.ModelExt;
using UnityEngine;

public class MovieController : MonoBehaviour
{

	public GameObject TopLeft;
	public GameObject BottomRight;
	public GameObject Texture;
	public GameObject Background;
	public GameObject BackgroundText;
	
	public UILabel MovieSubs;
	
	public int MinimalSizeText = 100;
	
	public GameObject ButtonSkip;
	
	/// <summary>
	/// Zero-based frame index. The voice clip name uses Index + 1, so frame 0 plays "INTRO_1".
	/// </summary>
	private int Index;
 	private Vector3 SizeWidget = Vector3.zero;
	private float CurTime = 0.0f;
	private float SwitchTime = 0.0f;
	/// <summary>
	/// Name of the background now shown, so consecutive frames that share a picture skip the
	/// Resources.Load.
	/// </summary>
	private string CurTexture;
	
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get (Texture).onClick = this.OnNext;
		UIEventListener.Get (ButtonSkip).onClick = this.OnSkip;

		Index = 0;
		SwitchContent ();
	}

	private void OnNext (GameObject go)
	{
		Index ++;
		SwitchContent ();
	}

	private void OnSkip (GameObject go)
	{
		Application.LoadLevel ("Bridge");
	}

	private void SwitchContent ()
	{
		// Restart the timer so that each new frame gets its full duration.
		CurTime = 0.0f;

		var frame = MovieXML.GetFrameByIndex (Index);

		// A null frame means the index ran past the last frame, so the intro ends as if skipped.
		if (frame == null) {
			Index = 0;
			OnSkip (null);
			return;
		}

		var bg = frame.Background;
		
		var subs = frame.Text;

		SwitchTime = frame.Time;

		// When the service object exists, the voice clip length returned by PlaySound plus 0.2 s
		// replaces the frame's own Time.
		if (Net.Galreto.Warbots.Context.ServiceGO != null) {
			float time = Net.Galreto.Warbots.Context.ServiceGO.GetComponent<ManagerNiraVoice>().PlaySound("INTRO_" + (Index+1));

			SwitchTime = time + 0.2f;
		}

		if (bg != CurTexture) {
			UnityEngine.Texture tex = Resources.Load ("Movie/" + bg) as UnityEngine.Texture;
		
			// A missing resource stops the intro with an exception instead of showing a blank
			// picture.
			if (tex == null) {
				throw new SystemException (string.Format ("background texture {0} not found", bg));
			}

			Texture.GetComponent<UITexture> ().mainTexture = tex;
		}
	
		CurTexture = bg;
		MovieSubs.text = subs;
	}

	float timeRecalculate = 0.0f;

	void FixedUpdate ()
	{
		var x = Mathf.Abs (TopLeft.transform.localPosition.x) + Mathf.Abs (BottomRight.transform.localPosition.x);
		var y = Mathf.Abs (TopLeft.transform.localPosition.y) + Mathf.Abs (BottomRight.transform.localPosition.y);

		if (x != SizeWidget.x || y != SizeWidget.y) {
			SizeWidget = new Vector3 (x, y, 1);

			Recalculate ();
		}

		CurTime += Time.deltaTime;

		if (CurTime >= SwitchTime) {
			CurTime = 0.0f;
			OnNext (null);
		}

		timeRecalculate += Time.deltaTime;

		if (timeRecalculate > 5.0f) {
			timeRecalculate -= 5.0f;
			// Zeroing the cached size makes the next FixedUpdate see a change and rerun
			// Recalculate.
			SizeWidget = Vector3.zero;//for rebalance
		}
	}
	
	void Recalculate ()
	{
		Background.transform.localScale = SizeWidget;
		
		// The picture is scaled to the full width, keeping the ratio of its current scale. Each
		// call therefore builds on the previous result.
		var texHeight = Texture.transform.localScale.x;
	
		// Example: width 1000 with scale 500×250 gives maxSize 200 and pictureHeight 500.
		var maxSize = SizeWidget.x / (texHeight / 100);
		var pictureHeight = (Texture.transform.localScale.y / 100) * maxSize;
				
		Texture.transform.localScale = new Vector3 (SizeWidget.x, pictureHeight, 1);
				
		// The band takes the space left below the vertically centred picture. With a height of 800
		// and pictureHeight 500, that is 800 − 650 = 150. It is never less than MinimalSizeText
		// (100 by default).
		var bandHeight = SizeWidget.y - (SizeWidget.y / 2 + pictureHeight / 2);

		if (bandHeight < MinimalSizeText) {
			bandHeight = MinimalSizeText;
		}

		// Continuing the example, bandY = −(800 − 150) = −650. The z of −10 places the band in
		// front of the picture layer.
		var bandY = -(SizeWidget.y - bandHeight);

		BackgroundText.transform.localPosition = new Vector3 (0, bandY, -10);
		BackgroundText.transform.localScale = new Vector3 (SizeWidget.x, bandHeight, 1);
		
		// The subtitles wrap at the full widget width.
		MovieSubs.lineWidth = (int)SizeWidget.x;
	}
}
