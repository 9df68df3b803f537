/*
 * Holds eight integer resistance values, one per field. AttackResistenceTransformer stores them in
 * declaration order, 4 bytes each, after a null-flag byte.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
    #region
    public class AttackResistence
    {
        public int Фугасный;
        public int Осколочный;
        public int Высокотемпературный;
        public int Низкотемпературный;
        public int Кинетический;
        public int Лазерный_высокотемпературный;
        public int Бронебойный;
        public int Химический;

    }
    #endregion
}
