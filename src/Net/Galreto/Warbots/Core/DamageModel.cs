using System.Collections.Generic;

namespace Net.Galreto.Warbots.Core
{
    /// <summary>
    /// One damage stage of a model in the explosion editor: from health index mIndexDamage on, the
    /// mesh points listed in mvPointDamage are shown damaged.
    /// </summary>
    public class DamageModel
    {
        public int mIndexDamage;
        public List<int> mvPointDamage = new List<int>();
    }
}
