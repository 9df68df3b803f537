/*
 * Routes a click on the background sprite to a caller-supplied callback, passing this button's own
 * GameObject, and swaps the background sprite to show a selected or unselected state.
 */
using System;
using UnityEngine;

public class ButtonFolderController : MonoBehaviour {
    public UILabel Label;
    public UISprite Background;
    public Action<GameObject> OnClickFolder;
	// Use this for initialization
	void Start () {
        // The handler is assigned rather than added, so any earlier onClick handler on the
        // background object is replaced.
        UIEventListener.Get(Background.gameObject).onClick = OnFolderButtonClick;
	}
    private void OnFolderButtonClick(GameObject go)
        {
            Debug.Log("Click2");
            if(OnClickFolder!=null)
            {
                OnClickFolder(this.gameObject);
            }
        }

    public void SetClick(bool isClick)
    {
        if(isClick)
        {
            Background.spriteName = "body_name2_01";
        }
        else
        {
            Background.spriteName = "body_name2_00";
        }
    }


    private void OnClick()
        {
            Debug.Log("Click3");
        }

	// Update is called once per frame
	void Update () {
	
	}
}
