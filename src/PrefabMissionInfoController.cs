using UnityEngine;

/// <summary>
/// Controller for map prefabs reqrouted to complete mission and gathering part.
/// </summary>
public class PrefabMissionInfoController : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Inspector references for one map prefab; the comments sit below the field they describe.
    /// </summary>
    public WBUIImageButton Button;
    //кнопка начать добычу
    public UILabel ButtonText;
    //текст на кнопках
    public UILabel CountBotText;
    //количество отправленных ботов
    public UILabel CountReitText;
    //параметры шкалы выполнения задачи
    public UILabel CountNameMission;
    //название патча
    public UILabel TimeText;
    public GameObject background;

    public string MissionTypeId;
    /// <summary>
    /// Id of missin
    /// </summary>
    public long MissionId;
    /// <summary>
    /// duration of mission (seconds)
    /// </summary>
    public long Duration;

    /// <summary>
    /// Decides which text and button state the prefab shows.
    /// </summary>
    public MissionViewInfo.missionCompletedEnum StatusMission;
    #endregion
}
