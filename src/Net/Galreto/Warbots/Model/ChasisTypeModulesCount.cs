/*
 * Pairs an optional chasis type with an integer module count.
 */
namespace Net.Galreto.Warbots.Model
{
    public class ChasisTypeModulesCount
    {
        public ChasisType? Type;
        public int Count;
    }
}
