/*
 * Shows one mission entry in an NGUI list. It stores a mission type and displays the title looked
 * up for that type. It switches its background sprite between a normal name and a selected name,
 * and passes clicks to whoever assigned OnClickHandler, which in this program is
 * MissionTypeDTOList.
 */
using System;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using UnityEngine;

public class MissionItem : MonoBehaviour
{
    private const string BaseSpriteName = "button_01_blue_basic";
    private const string SelectSpriteName = "button_02_orange_select";

    public UISprite BaseSprite;
    public UILabel ItemLabel;

    private MissionTypeDTO _MissionTypeDTO;
    /// <summary>
    /// The setter is empty, so the stored mission type can only be changed through
    /// SetMissionTypeDTO.
    /// </summary>
    public MissionTypeDTO MissionTypeDTO { get { return _MissionTypeDTO; } private set { } }

    private Descriptions.MissionTypeDescription _MissionTypeDescription;

    public Action<MissionItem> OnClickHandler;
    public Action<MissionItem> OnTimeExpiredHandler;

    public void OnClick()
    {
        if (OnClickHandler != null)
            OnClickHandler(this);
    }

    public void SetMissionTypeDTO(MissionTypeDTO mi)
    {
        _MissionTypeDTO = mi;
        _MissionTypeDescription = MissionDesctiptions.GetMissionDescription(mi);
        ItemLabel.text = _MissionTypeDescription.Title;
    }

    public void SetSelected(bool selected)
    {
        if (selected)
            BaseSprite.spriteName = SelectSpriteName;
        else
            BaseSprite.spriteName = BaseSpriteName;
    }
}
