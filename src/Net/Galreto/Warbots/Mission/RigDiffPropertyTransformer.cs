/*
 * Decodes a binary list of rig property changes into RigDiffProperty objects drawn from a shared
 * pool, merging entries that name the same rig id.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Mission
{
    public class RigDiffPropertyTransformer
    {
        private static readonly ObjectPool<RigDiffProperty> ObjectsPool = new ObjectPool<RigDiffProperty>(2);

        public static List<RigDiffProperty> ToObject(byte[] binaryData)
        {
            return ToObject(binaryData, 0);
        }

        public static List<RigDiffProperty> ToObject(byte[] binaryData, int offset)
        {
            // A first byte of 1 means there is no list, and the method returns null. The short
            // count is then read from the same offset, and entries start two bytes in.
            if (binaryData[offset] == 1) // isNULL

            {
                return null;
            }

            var list = new List<RigDiffProperty>();

            var count = Deserializator.ReadShort(binaryData, offset);

            var counter = 2;
            for (var i = 0; i < count; i++)
            {
                var id = Deserializator.ReadByte(binaryData, offset + counter);
                counter++;

                // Entries that share an id update one object, so count is the number of property
                // entries, not the number of rigs. Example: entries (3, 5, int) and (3, 9, int)
                // give one rig with Health and IsBuild set and use 2 + 6 + 6 = 14 bytes.
                var myObj = list.Find(p => p.Id == id);

                if (myObj == null)
                {
                    myObj = ObjectsPool.Get();
                    list.Add(myObj);
                    myObj.Id = id;
                }
                

                int propId = Deserializator.ReadByte(binaryData, offset + counter);
                counter++;

                // Property ids 5, 9 and 10 each carry a 4-byte integer. Any other id consumes no
                // payload, so the next entry is read from the following byte.
                switch (propId)
                {
                    case 5:
                        myObj.Health = Deserializator.ReadInteger(binaryData, offset + counter);
                        counter += 4;
                        break;

                    case 9:
                        myObj.IsBuild = Deserializator.ReadInteger(binaryData, offset + counter);
                        counter += 4;
                        break;

                    case 10:
                        myObj.MiningOff = Deserializator.ReadInteger(binaryData, offset + counter);
                        counter += 4;
                        break;
                }
            }

            return list;
        }
    }
}
