/*
 * Runs one impact button. It is a checkbox in an optional radio group that reports clicks through
 * OnClickHandle, with type 0 for a single click and type 1 for a double click. It also shows a
 * cooldown overlay and a count badge. Init resets it to unchecked and hides the impact for the
 * placeholder sprite name.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/WB Checkbox Impact")]
public class WBUICheckboxImpact : MonoBehaviour
{
	bool mChecked = true;

	public delegate void OnStateClick (int id, bool state, int type);

	public OnStateClick OnClickHandle;
	public GameObject Impact;
	public UISprite Background;
	public GameObject CheckSprite;
	public UISprite Reload;
	public UILabel ReloadLabel;

	public UILabel LCount;
	public UISprite BackCount;
	public string NormalSprite;
	public string PressSprite;
	
	public int Id;
	public string Type;
	public int CoolDown;
	
	float _clickTime;

	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	bool mStarted;

	public bool isChecked
	{ 
		get { return mChecked; } 
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
				Set(value); 
		}
	}
	Transform _trans;
	BoxCollider boxCollider;

	void Awake()
	{
		_trans = transform;
		boxCollider = GetComponent<BoxCollider> ();
	}

	public void Init(string spriteName, bool cheked)
	{
		mChecked = false;
		NormalSprite = spriteName;
		Background.spriteName = spriteName;
		// The sprite name "-#-#" hides the impact.
		if(spriteName == "-#-#")
		{
			NGUITools.SetActive(Impact, false);
		}
		else
		{
			NGUITools.SetActive(Impact, true);
		}
	}
	
	void OnClick ()
	{
		if(!Impact.activeSelf)
		{
			return;
		}
		// A click within DoubleClickTime of the previous one reports type 1. For example, clicks
		// at 10.0 and 10.2 with a 0.3 threshold send type 0 and then type 1.
		if (Time.time - _clickTime > ImpactGroupControl.DoubleClickTime) {
			_clickTime = Time.time;
			if (OnClickHandle != null){
				OnClickHandle(Id, mChecked,0);
			}
		} else {
			_clickTime = Time.time;
			if (OnClickHandle != null){
				OnClickHandle(Id, mChecked,1);
			}
		}
	}

	public void Set (bool state)
	{
		if (mChecked != state)
		{
			// Checking this box unchecks every other box under the same root, inactive ones
			// included.
			if (radioButtonRoot != null && state)
			{
				WBUICheckboxImpact[] boxes = radioButtonRoot.GetComponentsInChildren<WBUICheckboxImpact>(true);

				for (int i = 0, imax = boxes.Length; i < imax; ++i)
				{
					WBUICheckboxImpact cb = boxes[i];

					if (cb == this) continue;

					if (cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
				}
			}

			mChecked = state;

			if (CheckSprite != null)
				NGUITools.SetActive(CheckSprite, mChecked);
		}
	}

	public void SetTimeLeft (int time)
	{

		if (time > 0) {
			NGUITools.SetActive (Reload.gameObject, true);
 
			// For example, 15 of 60 seconds left fills 0.25. The collider stays off during
			// cooldown, so clicks are ignored.
			Reload.fillAmount = (float)time / (float)CoolDown;
			boxCollider.enabled = false;
			NGUITools.SetActive (ReloadLabel.gameObject, true);
			ReloadLabel.text = time.ToString ();
		} else {
			NGUITools.SetActive (Reload.gameObject, false);
			boxCollider.enabled = true;
			NGUITools.SetActive (ReloadLabel.gameObject, false);
		}
	}

	public void SetCount (int count)
	{
		Debug.Log ("count=" + count);
		if (count > 0) {
			// Counts above 99 show one fixed symbol at a larger scale instead of digits.
			if (count > 99) {
				LCount.text = string.Empty + char.ConvertFromUtf32 (8734);
				LCount.transform.localScale = new Vector3 (40, 40, 1);
				LCount.transform.localPosition = new Vector3 (0, -2, 0);
			} else {
				LCount.text = count.ToString ();
				LCount.transform.localScale = new Vector3 (18, 20, 1);
				LCount.transform.localPosition = new Vector3 (0, 0, 0);
			}
		} else {
			// A count of zero or less hides the impact.
			NGUITools.SetActive (Impact, false);
		}
	}
}
