/*
 * Shows one impact button: its icon, remaining charge count, selection highlight and a radial
 * reload overlay. Init resets the whole slot, UseImpact deselects it and starts the reload timer,
 * and Update fills the overlay until the reload time has passed. The module id "----" marks an
 * empty slot, and such a slot can never be selected.
 */
using UnityEngine;

public class ControllerImpactPrefab : MonoBehaviour
{

    public GameObject MainImpact;
    public UISprite SelectImage;
    public UISprite ImageBackground;
    public UISprite ReloadImage;
    public UILabel LabelCount;

    public int _count;
    public string ModuleId;

    float TimeReload;

    float CurTimeReload;

    bool isReloading;
    bool _select;
    public bool Select
    {
        get
        {
            return _select;
        }
        set {
            _select = value;
            if (ModuleId == "----")
            {
                _select = false;
            }
            NGUITools.SetActive(SelectImage.gameObject, _select);
        }
    }
    public int Count
    {
        get
        {
            return _count;
        }
        set {
            _count = value;
            LabelCount.text = _count.ToString();
        }
    }
	// Use this for initialization
	void Start () {

    }

    /// <summary>
    /// ModuleId is assigned before Select is set, so the setter checks the new id. Setting Count
    /// later replaces the "--" placeholder text.
    /// </summary>
    public void Init(string moduleid, int count,  int timeReload)
    {
        LabelCount.text = "--";
        isReloading = false;
        ReloadImage.fillAmount = 0;
        ModuleId = moduleid;
        string icon = Impacts.GetIconById(ModuleId);
        Select = false;

        TimeReload = timeReload;
        CurTimeReload = 0;
        Count = count;

        // A module with no icon hides the button art and shows the overlay fully filled.
        if (icon == null)
        {
            NGUITools.SetActive(MainImpact, false);
            ReloadImage.fillAmount = 1;
            
        }else{
            NGUITools.SetActive(MainImpact, true);
            ImageBackground.spriteName = icon;
        }
    }

    public void UseImpact()
    {
        Select = false;
        CurTimeReload = 0;
        isReloading = true;
    }

	// Update is called once per frame
	void Update () {

        if (isReloading)
        {

            CurTimeReload += Time.deltaTime;
            // The overlay fill is the elapsed share of the reload; with a 4-second reload it
            // reaches 0.25 after 1 second, and it resets to 0 once the full time has passed.
            ReloadImage.fillAmount = (1/TimeReload)* CurTimeReload;
            if (CurTimeReload >= TimeReload)
            {
                CurTimeReload = 0;
                ReloadImage.fillAmount = 0;
                isReloading = false;
            }
        }

    }
}
