using Net.Galreto.Warbots.Model;
using UnityEngine;

/// <summary>
/// View state for one mission on the map, filled from server data.
/// </summary>
public class MissionViewInfo
{
    public enum missionCompletedEnum
    {
        /// <summary>
        /// Миссия онлайн, патч еще не готов
        /// </summary>
        ONLINE,
        /// <summary>
        /// Миссия в процессе выполнения
        /// </summary>
        NOT_COMPLETED,
        /// <summary>
        /// Миссия завершена успешно, патч готов
        /// </summary>
        COMPLETED,
        /// <summary>
        /// Миссия провалена, сегмент карты закрыт
        /// </summary>
        FAIL
    }
    /// <summary>
    /// Статус миссии
    /// </summary>
    public missionCompletedEnum StatusMission;

    #region information from base
    public MissionTypeKind? MissionType;
    public long? MissionId;
    public string MissionTypeId;
    /// <summary>
    /// Start time of the mission; its unit is not set here.
    /// </summary>
    public long MissionStarTime;
    /// <summary>
    /// length of mission
    /// </summary>
    public long Duration;
    /// <summary>
    /// rating warbot for task
    /// </summary>
    public int MissionRate;
    /// <summary>
    /// count of warbots alive
    /// </summary>
    public int LiveWarbotsCount;
    /// <summary>
    /// count of warbots which send to mission
    /// </summary>
    public int WarbotsCount;
    #endregion
}
