/*
 * Labels a chat channel button and switches its background sprite between an inactive and an
 * active image.
 */
using UnityEngine;


public class PrefabButtonChannel : MonoBehaviour
{
    public UISprite Background;
    public UILabel Title;


    bool IsActive = false;
    public string RoomName;

    void Start () {
	    
	}
	
	void Update () {
	
	}

    public void Init(string roomName)
    {
        RoomName = roomName;
        // Language rooms show the system language, for example SystemLanguage.English as ENGLISH,
        // with a fixed Cyrillic label for Russian; other rooms use the localization key
        // "CHATROOM_" plus the room name.
        if (RoomName.Contains("language_room_"))
        {
            // для языковой комнаты показываем название системного языка
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                roomName = "РУССКИЙ";
            }else{
                roomName =  Application.systemLanguage.ToString().ToUpper();
            }
            Title.text = roomName;
        }else
        {
            Title.text = Localization.Localize("CHATROOM_"+roomName);
        }
        IsActive = false;
    }

    /// <summary>
    /// для каналов
    /// </summary>
    /// <param name="active"></param>
    public void SetActiveButton(bool active)
    {
        //skipping setting the same state
        if (IsActive == active)
        {
            return;
        }

        // The _00 sprite is shown when the button is inactive, and _01 when it is active.
        var spriteId = "body_name2_00";
        if (active)
        {
            spriteId = "body_name2_01";
        }
        IsActive = active;
        Background.spriteName = spriteId;
    }

}
