/*
 * Same slot layout as WarbotSlot, but bound to WarbotComplexInfo. Init stores it, shows the name
 * of its nested warbot, and sets the state switcher to Go, which redraws its icon.
 */
using UnityEngine;

public class WarbotSlotOld : MonoBehaviour
{
    public UISprite Background;

    public WarbotStateSwitcher WarbotStateSwitcher;

    public UITexture Avatar;

    public WarbotComplexInfo warbot;

    public UILabel WarbotName;

    private string NonPressBackground = "frame_for_robot_basic_00";

    private string PressBackground = "frame_for_robot_select_00";

    public void Init(WarbotComplexInfo warbotComplexInfo)
    {
        warbot = warbotComplexInfo;
        WarbotName.text = warbot.warbot.Name;

        WarbotStateSwitcher.State = WarbotState.Go;
    }
}
