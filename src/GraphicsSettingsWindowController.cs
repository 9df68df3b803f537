using Net.Galreto.Warbots;
using UnityEngine;

/// <summary>
/// Graphics popup of the settings window: high textures and optimisation, as two checkboxes.
/// Accept keeps them in Context (read by the object factory) and in AccountPrefs (read again at
/// preloading); Cancel and Close leave both as they were.
/// </summary>
public class GraphicsSettingsWindowController : MonoBehaviour
{
    public GameObject AllSettingWindow;

    public UICheckbox HighTexture;
    public UICheckbox Optimization;

    public GameObject AcceptBtn;
    public GameObject CancelBtn;
    public GameObject CloseBtn;

    public void Show()
    {
        HighTexture.isChecked = Context.IsHighTexture;
        Optimization.isChecked = Context.IsOptimization;
        UIEventListener.Get(AcceptBtn).onClick = o => Accept();
        UIEventListener.Get(CancelBtn).onClick = o => Hide();
        UIEventListener.Get(CloseBtn).onClick = o => Hide();
        NGUITools.SetActive(AllSettingWindow, false);
        NGUITools.SetActive(gameObject, true);
    }

    private void Accept()
    {
        Context.IsHighTexture = HighTexture.isChecked;
        Context.IsOptimization = Optimization.isChecked;
        AccountPrefs.SetGraphicsSetting(Context.IsHighTexture ? 1 : 0);
        AccountPrefs.SetOptimisationGraphics(Context.IsOptimization ? 1 : 0);
        AccountPrefs.Save();
        Hide();
    }

    private void Hide()
    {
        NGUITools.SetActive(AllSettingWindow, true);
        NGUITools.SetActive(gameObject, false);
    }
}
