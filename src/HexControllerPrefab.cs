/*
 * Hex button whose sprite, number label and tap hint follow three flags: pressed, visible and
 * tap-hint enabled. SetPresed is where these flags reach the screen. SetVisible and the IsVisible
 * setter change nothing shown until SetPresed runs, either directly or through SetVisibletapPoint
 * or SetSelect(false).
 */
using UnityEngine;

public class HexControllerPrefab : MonoBehaviour {

    public UISprite HexTexture;
    public UILabel Number;

    public int _Number;

    public bool IsPress;
    public System.Action<Vector2> OnDraging;
    private bool IsVisibleTapPoint;

    public GameObject TapPoint;

    private bool isVisible = true;

    public bool IsVisible
    {
        get {return isVisible;}
        set
        {
            isVisible = value;
        }
    }

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void SetVisibletapPoint(bool isVisibleTapPoint)
    {
        IsVisibleTapPoint = isVisibleTapPoint;
        SetPresed(IsPress);
    }

    public void SetNumber(int number)
    {
        _Number = number;
        Number.text = number.ToString();
    }

    public bool ValidationOnPress()
    {
        return IsPress && isVisible;
    }

    public void SetPresed(bool press)
    {
        Number.gameObject.SetActive(isVisible && press);
        IsPress = press;
        // The hex is drawn as pressed only when it is also visible, while IsPress keeps the raw
        // value, so a hidden pressed hex turns active again once it is made visible and refreshed.
        press = isVisible && press;

        if (press)
        { 
            HexTexture.spriteName = "hex_active";
            if(TapPoint.activeSelf)
            {
                TapPoint.SetActive(false);
            }
        }
        else
        {
            HexTexture.spriteName = "hex_deactive";
            // The tap hint shows only on unpressed hexes while enabled, and the activeSelf checks
            // skip redundant SetActive calls.
            if(IsVisibleTapPoint)
            {
                if(!TapPoint.activeSelf)
                {
                    TapPoint.SetActive(true);
                }
            }else
            {
                if(TapPoint.activeSelf)
                {
                    TapPoint.SetActive(false);
                }
            }
        }
    }

    public void SetVisible(bool v)
    {
        isVisible = v;
    }

    public void SetSelect(bool select)
    {
        if (!select)
        {
            SetPresed(IsPress);
        }else
        {
            // Selecting overrides only the sprite; deselecting restores the look based on the
            // press state.
            HexTexture.spriteName = "hex_select";
        }
    }

    public void OnDrag()
    {
    }
}
