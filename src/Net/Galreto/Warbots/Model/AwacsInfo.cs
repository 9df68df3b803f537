/*
 * Pairs an optional state with a FloatCoord position; AwacsInfoTransformer packs both into 13
 * bytes.
 */
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
    #region
    public class AwacsInfo
    {
        public AwacsState? State;

        public FloatCoord Position;

    }
    #endregion
}
