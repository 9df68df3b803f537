/*
 * One selectable impact item on the mission preparation screen. Init fills the icon, name and
 * description from the impact data for the warehouse item's id and sets Count to 0. AddMaxCount
 * adds to the available amount shown in a label. The plus and minus buttons move Count within 0 to
 * MaxCount and set Select, which swaps the frame sprite. SetAlpha fades every visible part
 * together.
 */
using Net.Galreto.Warbots;
using NewSoundManager;
using UnityEngine;

public class PreparationMissionImpact : MonoBehaviour
{
    public GameObject Background;
    public GameObject BackgroundFrame;
    public GameObject IconImpact;
    public UILabel LabelImpactLabel;
    public UILabel LabelImpactText;
    public UILabel LabelCount;
    public UILabel LabelMaxCount;
    public GameObject ButtonPlus;
    public GameObject ButtonMinus;
    public GameObject LabelButtonPlus;
    public GameObject LabelButtonMinus;
	
    public long Count;
    /// <summary>
    /// Only AddMaxCount changes this; Init does not reset it, so totals from earlier calls remain.
    /// </summary>
    private long MaxCount;
    private bool select;
    public string ImpactId;
    public WarehouseItem WarehouseItem;

    public void Init(WarehouseItem item)
    {
        WarehouseItem = item;
        Count = 0;

        ImpactId = item.Id;

        var impactDescription = Impacts.GetImpactDescriptionById(item.Id);
        IconImpact.GetComponent<UISprite>().spriteName = impactDescription.Icon;
        LabelImpactLabel.text = impactDescription.Name;
        LabelImpactText.text = impactDescription.Description;
    }

    public void SetAlpha(float alpha)
    {
        IconImpact.GetComponent<UISprite>().alpha = alpha;
        BackgroundFrame.GetComponent<UISprite>().alpha = alpha;
        LabelImpactLabel.GetComponent<UILabel>().alpha = alpha;
        LabelImpactText.GetComponent<UILabel>().alpha = alpha;
        ButtonMinus.GetComponent<WBUIImageButton>().target.alpha = alpha;
        ButtonPlus.GetComponent<WBUIImageButton>().target.alpha = alpha;
        LabelMaxCount.GetComponent<UILabel>().alpha = alpha;
        LabelCount.GetComponent<UILabel>().alpha = alpha;
        LabelButtonMinus.GetComponent<UILabel>().alpha = alpha;
        LabelButtonPlus.GetComponent<UILabel>().alpha = alpha;
    }

    public void AddMaxCount(long count)
    {
        MaxCount += count;
        // The label shows the localized word and the running total; for example, adding 3 and then
        // 2 shows 5.
        LabelMaxCount.text = Localization.Localize("PREPARATION_MISSION_OF") + " " + MaxCount;
    }

    public bool SelectBackground
    {
        // True while the background alpha is above 0, which means after it was set to 0.5.
        get { return Background.GetComponent<UISprite>().color.a > 0; }
        set
        {
            if (value == true)
            {
                Background.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.5f);
            }
            else
            {
                Background.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
            }
        }
    }

    public bool Select
    {
        get { return select; }
        set
        {
            select = value;
            if (select == true)
            {
                BackgroundFrame.GetComponent<UISprite>().spriteName = "popup_frame_for_item_01";
            }
            else
            {
                BackgroundFrame.GetComponent<UISprite>().spriteName = "popup_frame_for_item_00";
            }
        }
    }

    public void SetCount(long count)
    {
        Count = count;
        LabelCount.text = count.ToString();
        // A count of 0 does not clear Select; only the minus button does that.
        if (count > 0)
        {
            Select = true;
        }
    }

    public void OnClickButton(GameObject go)
    {
        // Any object other than ButtonMinus is handled as the plus button.
        if (go == ButtonMinus)
        {
            Count--;
            if (Count <= 0)
            {
                Count = 0;
                Select = false;
            }
        }
        else //кнопка плюс
        {
            Count++;
            // With MaxCount 0, plus raises Count to 1 and clamps it back to 0, yet Select still
            // becomes true.
            if (Count >= MaxCount)
            {
                Count = MaxCount;
            }
            Select = true;
        }
        
        // Звуки
        SoundsManager.Instance.AddSound(Context.ServiceGO, "BUTTON_SOUND_ID_1", 0f, 1f);
        
        // The label is written after clamping, so it always shows the stored Count.
        LabelCount.text = Count.ToString();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
