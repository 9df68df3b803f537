/*
 * Hides the referenced sprite in Start and shows it when NGUI sends a press; this class never
 * hides it again.
 */
using UnityEngine;

public class ShowSpriteOnClick : MonoBehaviour
{
    public UISprite Sprite;

    public void Start()
    {
        NGUITools.SetActiveSelf(Sprite.gameObject, false);
    }

    public void OnPress()
    {
        NGUITools.SetActiveSelf(Sprite.gameObject, true);
    }
}
