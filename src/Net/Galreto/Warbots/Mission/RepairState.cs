/*
 * RepairState is an ImpactProperty with nothing added. RepairStateTransformer fills pooled
 * instances from an SFS array and returns null for a null or empty array.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;

namespace Net.Galreto.Warbots.Mission
{
    public class RepairState : ImpactProperty
    {
        public RepairState(byte localId, string id, int timeLeft, int count, int cooldown)
            : base(localId, id, timeLeft, count, cooldown)
        {
        }

        public RepairState()
        {
        }
    }

    public class RepairStateTransformer
    {
        private static readonly ObjectPool<RepairState> ObjectsPool = new ObjectPool<RepairState>(2);

        public static List<RepairState> ToObject(ISFSArray msg)
        {
            if (msg == null || msg.Size() <= 0)
                return null;

            var results = new List<RepairState>();

            for (var i = 0; i < msg.Size(); i++)
            {
                var obj = msg.GetSFSObject(i);

                var repair = ObjectsPool.Get();
                results.Add(repair);

                // Unlike ImpactStateTransformer, "id" feeds LocalId and "type" feeds Id, the short
                // fields are widened to int, and no account filter is applied.
                repair.LocalId = obj.GetByte("id");
                repair.Id = obj.GetUtfString("type");
                repair.TimeLeft = obj.GetShort("timeLeft");
                repair.Count = obj.GetShort("count");
                repair.Cooldown = obj.GetShort("cooldown");
            }
            return results;
        }
    }
}
