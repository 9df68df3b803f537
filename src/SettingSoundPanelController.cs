/*
 * Volume settings panel with three sliders that apply as they move. Each change is written to
 * AccountPrefs at once, and the music and combined sliders also go straight to the sound manager.
 * Hide saves the prefs, and Accept, Cancel and Close all call it, so Cancel keeps changes too.
 */
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots;
using UnityEngine;

public class SettingSoundPanelController : MonoBehaviour {

    public GameObject AllSettingWindow;

    public GameObject SoundVolume;
    public GameObject MusicVolume;
    public GameObject SoundAndMusicVolume;

    public GameObject AcceptBtn;
    public GameObject CancelBtn;
    public GameObject CloseBtn;

    public void Init() {
        UIEventListener.Get(AcceptBtn).onClick = (o) => {
            Hide();
        };

        UIEventListener.Get(CancelBtn).onClick = (o) => {
            Hide();
        };

        UIEventListener.Get(CloseBtn).onClick = (o) => {
            Hide();
        };


        SoundVolume.GetComponent<UISlider>().sliderValue = AccountPrefs.GetSoundVolume();
        SoundVolume.GetComponent<UISlider>().onValueChange = OnSoundValueChange;

        MusicVolume.GetComponent<UISlider>().sliderValue = AccountPrefs.GetMusicVolume();
        MusicVolume.GetComponent<UISlider>().onValueChange = OnMusicValueChange;

        SoundAndMusicVolume.GetComponent<UISlider>().sliderValue = AccountPrefs.GetSoundAndMusicVolume();
        SoundAndMusicVolume.GetComponent<UISlider>().onValueChange = OnSoundAndMusicValueChange;
    }

    private void OnMusicValueChange(float val) {
        AccountPrefs.SetMusicVolume(val);
        NewSoundManager.SoundsManager.Instance.SetMusicVolume(val);
    }

    private void OnSoundValueChange(float val) {
        // The sound slider only updates prefs; nothing here passes it to the sound manager.
        AccountPrefs.SetSoundVolume(val);
    }

    private void OnSoundAndMusicValueChange(float val) {
        AccountPrefs.SetSoundAndMusicVolume(val);
        // The combined slider sets the sound manager's ambient volume.
        NewSoundManager.SoundsManager.Instance.SetAmbientVolume(val);
    }

    public void Show() {
        NGUITools.SetActive(AllSettingWindow, false);
        NGUITools.SetActive(gameObject, true);
    }

    public void Hide() {
        // Saving here keeps whatever values the sliders were left at.
        AccountPrefs.Save();
        NGUITools.SetActive(AllSettingWindow, true);
        NGUITools.SetActive(gameObject, false);
    }
}
