/*
 * Shows a UI button either faded out or highlighted with a pulsing selection sprite for a
 * tutorial. SetInvise sets Background and the optional ThirdImage to alpha 0 or 1 and turns the
 * SoundButton on or off to match. SetTutorialActive forces the button fully visible and shows
 * Select, plus BackgroundSelect when set, at SizeSelect scale. DisableTutorialActive reverses this
 * through SetInvise(false). ActiveTutorialButton and IsUpAlphaButtonTutorial are shared with
 * Update, which uses them to fade Select up and down.
 */
using UnityEngine;

public class FlashButtonControll : MonoBehaviour {

	public GameObject Background;
	
	public GameObject BackgroundSelect;
	
	public GameObject ThirdImage;
	
	public GameObject Select;
	
	public Vector3 SizeSelect;
	
	private bool ActiveTutorialButton;
	
	private bool IsUpAlphaButtonTutorial;
	
	public bool IsAlpha;

	public void Start ()
	{
	}
	
	public void SetInvise(bool invise)
	{
		// invise true gives alpha 0 and false gives alpha 1; IsAlpha keeps the invise value, not
		// the alpha.
		float alpha = invise ? 0 : 1;
		IsAlpha = invise;
		if(ThirdImage != null)
		{
			ThirdImage.GetComponent<UISprite>().color = new Color(1, 1, 1, alpha);
		}
		if(invise)
		{
			if(GetComponent<SoundButton>() != null)
			{
				GetComponent<SoundButton>().ActiveSoundButton = false;	
			}
		}
		else
		{
			if(GetComponent<SoundButton>() != null)
			{
				GetComponent<SoundButton>().ActiveSoundButton = true;	
			}
			
		}
		Background.GetComponent<UISprite>().color = new Color(1, 1, 1,  alpha);	
		
		// Select is hidden whichever way invise goes.
		NGUITools.SetActive(Select, false);	
	}
	
	public void SetTutorialActive()
	{
		Debug.Log("Set Active tutorial button");
		Background.GetComponent<UISprite>().color = new Color(1, 1, 1,  1);	
		if(ThirdImage != null)
		{
			ThirdImage.GetComponent<UISprite>().color = new Color(1, 1, 1 , 1);
		}
		if(GetComponent<SoundButton>() != null)
		{
			GetComponent<SoundButton>().ActiveSoundButton = true;	
		}
		
		if(BackgroundSelect != null)
		{
			NGUITools.SetActive(BackgroundSelect, true);
			BackgroundSelect.GetComponent<UISprite>().transform.localScale = SizeSelect;
		}
		
		NGUITools.SetActive(Select, true);
		
		// Select starts transparent only on the first activation; a repeat call keeps the current
		// pulse alpha instead of restarting it.
		if(!ActiveTutorialButton)
		{
			Select.GetComponent<UISprite>().color = new Color(1, 1, 1,  0);
		}
		
		Select.GetComponent<UISprite>().transform.localScale = SizeSelect;
		
		ActiveTutorialButton = true;	
		IsUpAlphaButtonTutorial  = true;
	}
	
	public void DisableTutorialActive()
	{
		// SetInvise(false) restores full alpha and the sound, and already hides Select.
		SetInvise(false);
		NGUITools.SetActive(Select, false);
		
		if(BackgroundSelect != null)
		{
			NGUITools.SetActive(BackgroundSelect, false);

		}
		
		ActiveTutorialButton = false;
		IsUpAlphaButtonTutorial = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ActiveTutorialButton)
		{
			float alpha = Select.GetComponent<UISprite>().color.a;
			// Alpha moves 1 per second and reverses when it is clamped at 0 or 1, so one full
			// cycle takes about two seconds; with deltaTime 0.02, each frame moves it by 0.02.
			if(!IsUpAlphaButtonTutorial)
			{
				float TimeSpentInCurAlpha = Time.deltaTime * 1;
				alpha -= TimeSpentInCurAlpha;
				if(alpha <= 0.0f)
				{
					alpha = 0f;
					IsUpAlphaButtonTutorial = true;
				}
			}
			else
			{
				float TimeSpentInCurAlpha = Time.deltaTime * 1;
				alpha += TimeSpentInCurAlpha;	
				if(alpha >= 1.0f)
				{
					alpha = 1f;
					IsUpAlphaButtonTutorial = false;
				}
			}
			
			Select.GetComponent<UISprite>().color = new Color(1, 1 , 1 , alpha);
		}
	}
}
