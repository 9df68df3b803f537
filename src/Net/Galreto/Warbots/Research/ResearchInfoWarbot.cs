/*
 * Plain data holder that pairs a Warbot with its tier, display name and info text.
 */
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Research
{
    public class ResearchInfoWarbot
    {
        public Warbot _Warbot;
        public TierEnum _TierWarbot;
        public string NameWarbot;
        public string InfoWarBot;
    }
}
