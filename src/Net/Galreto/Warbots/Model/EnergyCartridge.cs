/*
 * Adds a Points value to the fields inherited from ImpactDesc.
 */
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class EnergyCartridge : ImpactDesc
    {
        public int Points;
    }
}
