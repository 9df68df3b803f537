/*
 * Decodes a byte buffer of per-bot property changes into a list of WarBotDiffProperty objects,
 * taking new entries from a shared object pool and merging records that share an id into one
 * entry. The encoding side writes the 0x01 marker for a null object, and ToArray(obj) takes its
 * buffer from an array pool sized by GetArraySize.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Mission
{
    public class WarBotDiffPropertyListTransformer
    {
        private static readonly ObjectPool<WarBotDiffProperty> ObjectsPool = new ObjectPool<WarBotDiffProperty>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

        public static List<WarBotDiffProperty> ToObject(byte[] binaryData)
        {
            return ToObject(binaryData, 0);
        }

        public static List<WarBotDiffProperty> ToObject(byte[] binaryData, int offset)
        {
            // A first byte of 0x01 means a null list, the same marker ToArray writes for a null
            // object.
            if (binaryData[offset] == 0x01) return null;
            List<WarBotDiffProperty> list = new List<WarBotDiffProperty>();
            // The record count fills the first two bytes, so reading starts at i = 2.
            int n = Deserializator.ReadShort(binaryData, offset);
            int i = 2;
            for (int j = 0; j < n; j++)
            {
                byte id = Deserializator.ReadByte(binaryData, offset + i);
                i++;
                // Records that repeat an id update the same entry, so a later value for a field
                // overwrites an earlier one; the search is linear over the list.
                WarBotDiffProperty item = list.Find(p => p.Id == id);
                if (item == null)
                {
                    item = ObjectsPool.Get();
                    list.Add(item);
                    item.Id = id;
                }

                // Each record holds one byte for the id and one mask byte that picks a field,
                // followed by that field's 4-byte value.
                int mask = Deserializator.ReadByte(binaryData, offset + i);
                i++;
                switch (mask)
                {
                    case 0x01: //X
                        item.X = Deserializator.ReadFloat(binaryData, offset + i);
                        i += 4;
                        break;
                    case 0x02: //Y
                        // Меняю переворот по оси Y
                        item.Y = (GlobalSizeMap.SizeMapY * GlobalSizeMap.SizeTile) - Deserializator.ReadFloat(binaryData, offset + i);
                        i += 4;
                        break;
                    case 0x03: //AngleStance
                        item.AngleStance = Deserializator.ReadFloat(binaryData, offset + i);
                        i += 4;
                        break;
                    case 0x04: //AngleBase
                        item.AngleBase = Deserializator.ReadFloat(binaryData, offset + i);
                        i += 4;
                        break;
                    case 0x05: //Health
                        // Health is read as an integer but still takes 4 bytes, like the float
                        // fields.
                        item.Health = Deserializator.ReadInteger(binaryData, offset + i);
                        i += 4;
                        break;
                }
            }
            return list;
        }

        public static void ToArray(WarBotDiffProperty obj, byte[] array, int offset)
        {
            if (obj == null) 
            { 
                array[offset] = 0x01; 
                return; 
            }
        }

        public static byte[] ToArray(WarBotDiffProperty obj)
        {
            byte[] array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }

        public static int GetArraySize()
        {
            // The array pool reads this size once, when its static field is set up.
            return 846;
        }
    }
}
