/*
 * Draws a loading bar by setting a sprite's x scale to a fraction of 313 units and shows its
 * caption. Start empties the bar and, unless IsDefaultLabel is off, sets a default localized
 * caption.
 */
using UnityEngine;

public class LoadingProgressBarController : MonoBehaviour {
    private const float MAX_SIZE_LOADING_PROGRESS_BAR = 313;

    public UISprite LoadingBackground;

    public UILabel LoadingLabel;

    public bool IsDefaultLabel = true;

	// Use this for initialization
	void Start () {
        SetProcent(float.Epsilon);
        if (IsDefaultLabel) {
            SetText(Localization.Localize("UPLOADING_FILE_LABEL_TEXT"));
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetProcent (float proc) {
        if (LoadingBackground == null) {
            return;
        }
        // For example, 0.5 gives 156.5. Widths below 1 are raised to 1, so the bar never collapses
        // or flips.
        float width = proc * MAX_SIZE_LOADING_PROGRESS_BAR;
        float height = LoadingBackground.transform.localScale.y;
        if (width < 1) {
            width = 1;
        }
        LoadingBackground.transform.localScale = new Vector3(width, height, 1);
    }

    public void SetText(string text) {
        LoadingLabel.text = text;
    }
}
