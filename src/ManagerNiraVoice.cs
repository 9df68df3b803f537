/*
 * Plays one voice clip at a time on Context.ServiceGO through the shared sound manager. It
 * remembers the sound's id so that the next PlaySound or StopSound removes it.
 */
using UnityEngine;

public class ManagerNiraVoice : MonoBehaviour
{
    public string SoundID;
    public ManagerNiraVoice()
    {
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public float PlaySound(string id) 
    {
        StopSound();
        // The window-text table is consulted first; the Nira voice table is used when it yields no
        // sound id.
        string soundId = EntityWindowTextXml.GetSoundId(id);
        if (string.IsNullOrEmpty(soundId))
        {
            soundId = Net.Galreto.Warbots.Information.VoiceNiraXML.GetNameSoundForMessageId(id);
        }
        var newSound = NewSoundManager.SoundsManager.Instance.AddSound(Net.Galreto.Warbots.Context.ServiceGO, soundId, 0f, 1f);
        // Returns the clip length in seconds, or 0 when no sound, source or clip was produced. In
        // that case SoundID stays empty after StopSound.
        float count = 0;
        if (newSound != null && newSound.mAudioSource != null && newSound.mAudioSource.clip != null)
        {
            SoundID = newSound.mId;
            count = newSound.mAudioSource.clip.length;
        }
        return count;
    }

    public void StopSound()
    {
        if(SoundID != string.Empty)
        {
            NewSoundManager.SoundsManager.Instance.DelSound(Net.Galreto.Warbots.Context.ServiceGO, SoundID);
        }
        SoundID = string.Empty;
    }
}
