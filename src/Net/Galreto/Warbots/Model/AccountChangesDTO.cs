using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Serialization;

using System.Collections.Generic;
namespace Net.Galreto.Warbots.Model
{
    #region
    /// <summary>
    /// Для хранения изменений пользователя в комнате
    /// </summary>
    public class AccountChangesDTO
    {
        public long AccountId;

        /// <summary>
        /// Видимые игроком типы целей
        /// </summary>
        public HashSet<DangerType?> VisibleDangerTypes;

        /// <summary>
        /// Выбранный пользователем тип цели
        /// </summary>
        public DangerType? SelectedDangerType;

        /// <summary>
        /// Информация по текущей цели
        /// </summary>
        public TargetInfoDTO TargetInfo;

        /// <summary>
        /// Идентификатор прайобрвателя улучшения
        /// </summary>
        public string PowerupId;

    }
    #endregion
}
