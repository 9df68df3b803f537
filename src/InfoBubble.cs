/*
 * Wraps a tip: InfoText reads and writes the label text, while Show and Hide toggle only InfoGo's
 * own active flag.
 */
using UnityEngine;

public class InfoBubble : MonoBehaviour
{
    public UILabel InfoLable;
    public UISprite InfoBackground;
    public GameObject InfoGo;

    public string InfoText
    {
        set { InfoLable.text = value; }
        get { return InfoLable.text; }
    }

    public void Show()
    {
        NGUITools.SetActiveSelf(InfoGo, true);
    }

    public void Hide()
    {
        NGUITools.SetActiveSelf(InfoGo, false);
    }
}
