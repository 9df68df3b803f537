/*
 * Holds one optional danger type, which AboDummyTransformer packs into a 4-byte record.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
    #region
    public class AboDummy
    {
        public DangerType? DangerType;
    }
    #endregion
}
