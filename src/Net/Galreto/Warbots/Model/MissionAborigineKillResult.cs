/*
 * Pairs an aborigine type id with a kill count.
 */
namespace Net.Galreto.Warbots.Model
{
    public class MissionAborigineKillResult
    {
        public string AborigineTypeId;
        public int Count;
    }
}
