/*
 * Test screen for the sound and effect managers. Start adds a SoundsManager and an EffectManager
 * to this object and prepares the sound manager. OnGUI then draws buttons each frame, and each
 * button calls one of the managers on the three cube objects. IndexSound is only displayed in the
 * button labels, while IndexMusic cycles through 1, 2 and 3 to pick the track.
 */
using UnityEngine;
using NewEffectManager;
using NewSoundManager;


/// <summary>
/// Тестовый класс. Проверка элемента управления
/// </summary>
public class testnewSoundManager : MonoBehaviour
{
    public GameObject mCube1; // объект 1
    public GameObject mCube2; // объект 2
    public GameObject mCube3; // объект 3

    public int IndexSound;
    public int IndexMusic;

    //---------------------------------------------------------------------------------------
    //
    // Выполняется перед первым обновлением объекта Update
    //
    //-- Private functions ----------------------------------------------------------------
    private void Start()
    {
        // Init runs before CheckAudioListener on the component just added. GetComponent returns
        // that same component.
        this.gameObject.AddComponent<SoundsManager>();
        this.gameObject.GetComponent<SoundsManager>().Init();
        this.gameObject.GetComponent<SoundsManager>().CheckAudioListener();

        // добавляем подгружаемый компонент
        this.gameObject.AddComponent<EffectManager>();
    }

    void OnGUI()
    {
        // The buttons are 200 by 50 pixels and stacked 60 pixels apart, starting at y = 10.
        if (GUI.Button(new Rect(10, 10, 200, 50), "SOUND CUBE 1 Index : " + IndexSound.ToString()))
        {
            base.GetComponent<SoundsManager>().AddSound(mCube1, "SOUND_1", 1.0f, 0.75f);
        }

        if (GUI.Button(new Rect(10, 70, 200, 50), "SOUND CUBE 2 Index : " + IndexSound.ToString()))
        {
            base.GetComponent<SoundsManager>().AddSound(mCube2, "SOUND_2", 0.0f, 1.25f);
        }

        if (GUI.Button(new Rect(10, 130, 200, 50), "SOUND CUBE 3 Index : " + IndexSound.ToString()))
        {
            base.GetComponent<SoundsManager>().AddSound(mCube3, "SOUND_3", 5.0f, 0.99f);
        }

        if (GUI.Button(new Rect(10, 190, 200, 50), "BEGIN MUSIC Index : " + IndexMusic.ToString()))
        {
            // Starting from 0, the first click plays MUSIC_1. After 3 the index wraps back to 1,
            // so 3 becomes 4 and then 1.
            IndexMusic++;
            if ( IndexMusic > 3 )
            {
                IndexMusic = 1;
            }
            base.GetComponent<SoundsManager>().AddMusic("MUSIC_" + IndexMusic.ToString());
        }

        if (GUI.Button(new Rect(10, 250, 200, 50), "STOP MUSIC Index : " + IndexMusic.ToString()))
        {
            // Stops the track named by the current index, which is the one last started by the
            // button above.
            base.GetComponent<SoundsManager>().DelMusic("MUSIC_" + IndexMusic.ToString());
        }

        if (GUI.Button(new Rect(10, 310, 200, 50), "Effect Static"))
        {
            // The static effect passes no second object.
            base.GetComponent<EffectManager>().AddEffect(mCube1, "effect_1", 0.0f, null);
        }

        if (GUI.Button(new Rect(10, 370, 200, 50), "Effect Dinamic"))
        {
            // The two dynamic buttons both pass mCube2 as the second object and differ only in the
            // effect id.
            base.GetComponent<EffectManager>().AddEffect(mCube1, "effect_2", 0.0f, mCube2);
        }

        if (GUI.Button(new Rect(10, 430, 200, 50), "Effect Dinamic Moving"))
        {
            base.GetComponent<EffectManager>().AddEffect(mCube1, "effect_3", 0.0f, mCube2);
        }
    }

    void Update()
    {
        
    }
}
