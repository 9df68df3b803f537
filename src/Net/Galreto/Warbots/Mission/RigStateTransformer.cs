/*
 * Converts an SFS array of rig objects into pooled RigStartState instances, one per element in
 * array order, reading each named field.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;
using Object = System.Object;

namespace Net.Galreto.Warbots.Mission
{
    public class RigStateTransformer
    {

        private static readonly ObjectPool<RigStartState> ObjectsPool = new ObjectPool<RigStartState>(2);


        public static List<RigStartState> ToObject(ISFSArray msg)
        {
            // Both a null array and an empty array yield null rather than an empty list.
            if (msg == null || msg.Size() <= 0)
            {
                return null;
            }

            var list = new List<RigStartState>();

            for (var i = 0; i < msg.Size(); i++)
            {
                var data = msg.GetSFSObject(i);

                RigStartState rigState = ObjectsPool.Get();
                list.Add(rigState);

                rigState.Id = data.GetByte("id");
                rigState.RigType = data.GetUtfString("rigType");
                rigState.X = data.GetFloat("pos.x");
                // The y axis is flipped against the map height in world units. With SizeMapY 100
                // and SizeTile 10, pos.y 300 becomes 700.
                rigState.Y = GlobalSizeMap.SizeMapY*GlobalSizeMap.SizeTile - data.GetFloat("pos.y");
                rigState.Health = data.GetInt("health");
                rigState.MaxHealth = data.GetInt("maxHealth");
                rigState.IsBuild = data.GetBool("buildCompleted");
                rigState.MiningOff = data.GetBool("rigOff");
                rigState.Pass = data.GetUtfString("pass");
            }
            return list;
        }
    }
}
