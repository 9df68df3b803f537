/*
 * Plays a button sound through SoundsManager when NGUI sends OnClick. The sound id is
 * "BUTTON_SOUND_ID_" followed by nameSound, so the default "1" gives "BUTTON_SOUND_ID_1". Setting
 * ActiveSoundButton to false mutes the button.
 */
using Net.Galreto.Warbots;
using NewSoundManager;
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    private bool _active = true;
    public bool ActiveSoundButton
    {
        get { return _active; }
        set { _active = value; }
    }
    public string nameSound = "1";

	// Use this for initialization
	void Start () 
    {
     
	}

    void Awake()
    {
        
    }

    void Init(string name)
    {
        nameSound = name;
    }

    void OnClick()
    {
        if (!_active) return;
        string id = "BUTTON_SOUND_ID_" + nameSound;
        PlaySound(id);
    }

    /// <summary>
    /// Does nothing while SoundsManager.Instance is null. Otherwise the sound is added on
    /// Context.ServiceGO rather than on this button.
    /// </summary>
    public static void PlaySound(string nameSound)
    {
        if (SoundsManager.Instance != null)
                    SoundsManager.Instance.AddSound(Context.ServiceGO,nameSound);
    }

	// Update is called once per frame
	void Update () 
    {
	    
	}
}
