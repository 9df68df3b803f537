/*
 * A danger-type checkbox whose Id is the byte value of DangerType. Its background is coloured from
 * CreateScene.ColorsDangerType, and a click reports the Id only while the box is unchecked. Set
 * keeps one box checked per radioButtonRoot.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;

public class WBUICheckboxTask : MonoBehaviour
{
	bool mChecked = true;
	
	public delegate void OnStateClick (byte id);
	
	public OnStateClick OnClickHandle;
	public UISprite Background;
	public GameObject CheckSprite;
	
	public DangerType DangerType;
	
	[HideInInspector]
	public byte Id;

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

	public void Init ()
	{
		_trans = transform;
		// Id is also set in Awake, so it is valid before Init runs.
		Id = (byte)DangerType;
		mChecked = false;
		NGUITools.SetActive(CheckSprite, mChecked);
		SetColor ();
	}

	private void SetColor ()
	{
		// The dictionary indexer throws if DangerType has no colour entry.
		Background.color = CreateScene.ColorsDangerType [DangerType];
	}

	void Awake()
	{
		_trans = transform;
		Id = (byte)DangerType;
	}

	void Start ()
	{
		mChecked = false;
	}
	
	void OnClick ()
	{
		// Clicking an already checked box does nothing.
		if(!isChecked)
		{
			if (OnClickHandle!=null)
				OnClickHandle(Id);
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
				WBUICheckboxTask[] boxes = radioButtonRoot.GetComponentsInChildren<WBUICheckboxTask>(true);
				
				for (int i = 0, imax = boxes.Length; i < imax; ++i)
				{
					WBUICheckboxTask cb = boxes[i];
					
					if (cb == this) continue;
					
					if (cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
				}
			}
			
			mChecked = state;
			
			if (CheckSprite != null)
				NGUITools.SetActive(CheckSprite, mChecked);
		}
	}
}
