/*
 * Shows the Check sprite only while the reported AWACS state is ОЖИДАНИЕ_СНЯТИЯ_С_ПАУЗЫ, and
 * UnCheck otherwise.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;

public class WBUIAwacsToggleButton : MonoBehaviour
{
    public string UnCheck = "play_00";
    public string Check = "stop_00";
    public UISprite Sprite;
    bool _waitChange;

    void Start ()
    {
        Sprite.spriteName = UnCheck;
    }

    void Update ()
    {

    }

    void OnClick ()
    {
        // A click only raises _waitChange; the sprite changes when SetStateAwacs arrives.
        _waitChange = true;
    }

    public void SetStateAwacs (byte state)
    {
        _waitChange = false;
        AwacsState currectState = (AwacsState)state;
        if (currectState == AwacsState.ОЖИДАНИЕ_СНЯТИЯ_С_ПАУЗЫ) {
            Sprite.spriteName = Check; 
        } else {
            Sprite.spriteName = UnCheck; 
        }
    }
}
