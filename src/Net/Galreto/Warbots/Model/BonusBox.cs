/*
 * Plain data for a bonus box: id, optional types, position, lock flag, unlock cost, gas, ore and
 * gold amounts, and rate.
 */
namespace Net.Galreto.Warbots.Model
{
    public class BonusBox
    {
        public int Id;
        public BonusBoxType? Type;
        public BonusBoxCreateType? CreateType;
        public FloatCoord Position;
        public bool Locked;
        public long UnlockCost;
        public long Gas;
        public long Ore;
        public long Gold;
        public int Rate;
    }
}
