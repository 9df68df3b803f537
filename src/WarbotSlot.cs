/*
 * Holds the UI parts of one warbot slot. Init stores the Warbot model, shows its name, and sets
 * the state switcher to Go, which also redraws the switcher's icon.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;

public class WarbotSlot : MonoBehaviour
{
    public UISprite Background;

    public WarbotStateSwitcher WarbotStateSwitcher;

    public UITexture Avatar;

    public Warbot Info;

    public UILabel WarbotName;

    private string NonPressBackground = "frame_for_robot_basic_00";

    private string PressBackground = "frame_for_robot_select_00";

    public void Init(Warbot info)
    {
        Info = info;
        WarbotName.text = info.Name;

        WarbotStateSwitcher.State = WarbotState.Go;
    }
}
