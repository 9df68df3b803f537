/*
 * Holds references to a label and its background sprite, with no behavior.
 */
using UnityEngine;

public class UILabelLineDivider : MonoBehaviour
{
    public UILabel Label;

    public UISprite Background;
}
