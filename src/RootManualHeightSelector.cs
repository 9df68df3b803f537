/*
 * Lets a value picker set the manual height of every UIRoot in the scene except one on this
 * object, and shows the screen's aspect ratio in a label.
 */
using UnityEngine;

public class RootManualHeightSelector : MonoBehaviour {

	public int StartValue;
	public ValuePicker HeightPicker;

	public UILabel DisplayRatio;

	private UIRoot[] ROOTS = null;

	// Use this for initialization
	void Start () {

		HeightPicker.Value = StartValue;
		HeightPicker.Enable = true;
		HeightPicker.ValueChanged = OnHeightChanged;
		
		SetValues(StartValue);

		// display
		float width = RootHeight.GetScreenWidth();
		float height = RootHeight.GetScreenHeight();
		// Width over height: a 1920 by 1080 screen shows about 1.78.
		string text = (width / height).ToString();
		DisplayRatio.text = text;
	}
	
	private void OnHeightChanged(int value){
		SetValues(value);
	}

	public void SetValues(int value){
		// The roots are looked up only on the first call, so any UIRoot created later is not
		// changed.
		if (ROOTS == null){
			ROOTS = GameObject.FindObjectsOfType(typeof(UIRoot)) as UIRoot[];
		}

		foreach (UIRoot root in ROOTS){
			if (root.gameObject == gameObject){
				continue;
			}
			root.manualHeight = value;
		}
	}
}
