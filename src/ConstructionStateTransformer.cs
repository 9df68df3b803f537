/*
 * Builds a list of construction start states from a received SFS array, one per element, reading
 * the keys id, hp, maxhp, idx and pass from each object.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;

public class ConstructionStateTransformer
{
    private static readonly ObjectPool<ConstructionStartState> ObjectsPool = new ObjectPool<ConstructionStartState>(2);

    public static List<ConstructionStartState> ToObject(ISFSArray msg)
    {
        // Null or empty input returns null rather than an empty list.
        if (msg == null || msg.Size() <= 0)
        {
            return null;
        }

        var result = new List<ConstructionStartState>();

        for (var j = 0; j < msg.Size(); j++)
        {
            var responce = msg.GetSFSObject(j);

            // Each instance is taken from the static pool rather than constructed here.
            var character = ObjectsPool.Get();
            result.Add(character);

            character.Id = responce.GetByte("id");
            character.Health = responce.GetInt("hp");
            character.MaxHealth = responce.GetInt("maxhp");
            // idx arrives as a short and is widened to int.
            character.Idx = responce.GetShort("idx");
            character.Pass = responce.GetUtfString("pass");
        }
        return result;
    }
}
