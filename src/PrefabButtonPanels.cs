/*
 * Drives one sprite-based menu button whose inspector enum value decides its background pair and
 * icon. Start sets the sprites through SetButton and hooks NGUI's press event. SetSelected and
 * UnSelected pin or release the highlighted look. OnClick is raised with this object when a press
 * is released. Select is the only place that writes the sprites, resizing them to native size.
 */
using UnityEngine;
using System;

public class PrefabButtonPanels : MonoBehaviour
{
    public GameObject Background;
    public GameObject Image;
    public EnumButtons Buttons;

    /// <summary>
    /// Sprite names chosen once by SetButton and read by every Select call.
    /// </summary>
    private string mBackground_Name;
    private string mBackground_select_name;
    private string mImage_Name;

    /// <summary>
    /// While true, presses and releases keep the selected background.
    /// </summary>
    private bool IsSelected = false;

    public Action<GameObject> OnClick;

    private void Start() {
        GetComponent<FlashButtonControll>().Start();
        SetButton(Buttons);
        UIEventListener.Get(gameObject).onPress += OnPressed;
    }

    /// <summary>
    /// Unity stores this field by its integer value, so inserting or reordering members changes
    /// which button existing scenes and prefabs show. SetButton gives each of the 22 members an
    /// icon.
    /// </summary>
    public enum EnumButtons : int {
        Setting_Button, Help_Button, Player_Button,
        Shop_Button, Warehouse_Button, Production_Button,
        Arena_Button, Research_Button, Terminal_Button,
        Hangar_Button, Chat_Button,backdoor_Button,SelectServer_Button
        ,AddDetail_Button,AddWarbot_Button,AddResources_Button,AddTime_Button
        ,DeveloperMode_Button,HealthWarbot_Button,FailMission_Button,NewGame_Button
        ,FullScreen_button
    };

    public void UnSelected() {
        
        IsSelected = false;
        Select(IsSelected);
    }

    public void SetSelected() {
        
        IsSelected = true;
        Select(IsSelected);
    }

    /// <summary>
    /// state is true on press and false on release. The click fires on release, then the background
    /// follows the press unless the button is selected. Example: an unselected button shows the _01
    /// background while held and _00 after release; a selected one keeps _01 throughout.
    /// </summary>
    private void OnPressed(GameObject go, bool state) {
        if (state == false)
            if (OnClick != null)
                OnClick(gameObject);

        if (IsSelected) {
            Select(true);
            return;
        }
        Select(state);
    }

    private void SetButton(EnumButtons buttons) {

        // These locals shadow the fields of the same names and are copied into them below. Their
        // defaults only survive for a value outside the enum.
        string mBackground_Name = "header_button_body_00",
               mBackground_select_name = "header_button_body_01",
               mImage_Name = "footer_button_research_00";

        // Setting, Help, Player and FullScreen sit in the header and get header backgrounds; every
        // other value gets footer backgrounds.
        switch (buttons) {
            case EnumButtons.Setting_Button:
            case EnumButtons.Help_Button:
            case EnumButtons.Player_Button://header
            case EnumButtons.FullScreen_button:
                mBackground_Name = "header_button_body_00";
                mBackground_select_name = "header_button_body_01";
                break;
            default:
                mBackground_Name = "footer_button_body_00";
                mBackground_select_name = "footer_button_body_01";
                break;
        }

        this.mBackground_Name = mBackground_Name;
        this.mBackground_select_name = mBackground_select_name;
    
       switch (buttons) {
           case EnumButtons.Arena_Button:
               mImage_Name = "footer_button_arena_00";
               break;
           case EnumButtons.Hangar_Button:
               mImage_Name = "footer_button_hangar_00";
               break;
           case EnumButtons.Help_Button:
               mImage_Name = "header_button_info_00";
               break;
           case EnumButtons.Terminal_Button:
               mImage_Name = "footer_button_terminal_00";
               break;
           case EnumButtons.Player_Button:
               mImage_Name = "header_button_bridge_00";
               break;
           case EnumButtons.Production_Button:
               mImage_Name = "footer_button_production_00";
               break;
           case EnumButtons.Research_Button:
               mImage_Name = "footer_button_research_00";
               break;
           case EnumButtons.Setting_Button:
               mImage_Name = "header_button_settings_00";
               break;
           case EnumButtons.Shop_Button:
               mImage_Name = "button_shop_00";
               break;
           case EnumButtons.Warehouse_Button:
               mImage_Name = "footer_button_warehouse_00";
               break;
           case EnumButtons.Chat_Button:
               mImage_Name = "footer_button_chat_00";
               break;
           case EnumButtons.backdoor_Button:
               mImage_Name = "footer_button_backdoor_00";
               break;
           case EnumButtons.SelectServer_Button:
               mImage_Name = "footer_button_server_00";
               break;
           case EnumButtons.AddDetail_Button:
               mImage_Name = "footer_button_detail_00";
               break;
           case EnumButtons.AddResources_Button:
               mImage_Name = "footer_button_resourses_00";
               break;
           case EnumButtons.AddTime_Button:
               mImage_Name = "footer_button_time_00";
               break;
           case EnumButtons.AddWarbot_Button:
               mImage_Name = "footer_button_robot_00";
               break;
           case EnumButtons.DeveloperMode_Button:
               mImage_Name = "footer_button_developer_00";
               break;
           case EnumButtons.HealthWarbot_Button:
               mImage_Name = "footer_button_heal_00";
               break;
           case EnumButtons.FailMission_Button:
               mImage_Name = "footer_button_endmission_00";
               break;
           case EnumButtons.NewGame_Button:
               mImage_Name = "footer_button_research_00";
               break;
           // FullScreen pairs header backgrounds with a footer-named icon.
           case EnumButtons.FullScreen_button:
               mImage_Name = "footer_button_fullscreen_00";
               break; 
       }
        
        this.mImage_Name = mImage_Name;
        
        // The click area is fixed at 110 by 110 whatever the sprite size.
        GetComponent<BoxCollider>().size = new Vector3(110, 110, 0);
        GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
        // The unselected look is drawn first, then the selected one if SetSelected ran before
        // Start, so an early selection is kept.
        Select(false);

        if (IsSelected == true)
            Select(true);
    }

    public void Select(bool select) {
        // The icon never changes with selection; only the background swaps between its _00 and _01
        // names.
        Background.GetComponent<UISprite>().spriteName = (select==false)?mBackground_Name:mBackground_select_name;
        Image.GetComponent<UISprite>().spriteName = mImage_Name;

        // MakePixelPerfect rescales each sprite to its native pixel size. The background is then
        // capped: any width above 110 becomes 120 by 120.
        Background.GetComponent<UISprite>().MakePixelPerfect();
        Image.GetComponent<UISprite>().MakePixelPerfect();

        if (Background.transform.localScale.x > 110)
            Background.transform.localScale = new Vector3(120, 120, 1);
    }
}
