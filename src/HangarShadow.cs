/*
 * Keeps at most one warbot shadow object active. Start hides all four, and Show hides them all
 * again before enabling the one matching the enum value.
 */
using UnityEngine;

/// <summary>
/// компонент для контроля за тенями варбота, прицепить к Hangar_Room
/// </summary>
public class HangarShadow : MonoBehaviour
{
    /// <summary>
    /// One value per shadow GameObject field, in the same order.
    /// </summary>
    public enum enumShadow
    {
        Default,
        T3,
        T4,
        T5
    }

    public GameObject Shadow_default;
    public GameObject Shadow_T3;
    public GameObject Shadow_T4;
    public GameObject Shadow_T5;

    // Use this for initialization
    void Start()
    {
        HideAllShadow();
    }

    public void HideAllShadow()
    {
        if (Shadow_default != null)
            Shadow_default.SetActive(false);
        if (Shadow_T3 != null)
            Shadow_T3.SetActive(false);
        if (Shadow_T4 != null)
            Shadow_T4.SetActive(false);
        if (Shadow_T5 != null)
            Shadow_T5.SetActive(false);
    }

    /// <summary>
    /// Show assumes the selected shadow object is assigned; unlike HideAllShadow it does not check
    /// it for null before enabling it.
    /// </summary>
    public void Show(enumShadow shadow)
    {
        HideAllShadow();

        switch (shadow)
        {
            case enumShadow.Default:
                Shadow_default.SetActive(true);
                break;
            case enumShadow.T3:
                Shadow_T3.SetActive(true);
                break;
            case enumShadow.T4:
                Shadow_T4.SetActive(true);
                break;
            case enumShadow.T5:
                Shadow_T5.SetActive(true);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
