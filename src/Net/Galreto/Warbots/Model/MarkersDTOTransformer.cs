/*
 * Converts a MarkersDTO to and from a fixed 2285-byte record. After the null flag come AccountId
 * (bytes 1 to 9), LandingPoint at 10, TargetPoint at 19, the VisitPoints block at 28 and the Path
 * record from 481 to the end. The VisitPoints block has a fixed size whatever the list length, so
 * every later field keeps a constant offset.
 */
using System;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    
    public class MarkersDTOTransformer
    {
        private static readonly ObjectPool<MarkersDTO> ObjectsPool = new ObjectPool<MarkersDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
    
        public static MarkersDTO ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }
    
        public static MarkersDTO ToObject(byte[] array, int offset)
        {
            if (array[offset] == 1)
            {
                return null;
            }
            else
            {
                var result = ObjectsPool.Get();
                result.AccountId = Deserializator.ReadLongObject(array, offset + 1);
                result.LandingPoint = FloatCoordTransformer.ToObject(array, offset + 10);
                result.TargetPoint = FloatCoordTransformer.ToObject(array, offset + 19);
                // The list has its own null flag: 1 gives a null list, any other value a new list,
                // which stays empty when the stored count is zero or negative.
                if (array[offset + 28] == 1)
                {
                    result.VisitPoints = null;
                }
                else
                {
                    result.VisitPoints = new System.Collections.Generic.List<FloatCoord>();
                    var array_length = Deserializator.ReadShort(array, offset + 29);
                    var reading_shift = 3;
                    // Reading stops at the stored count or at the 50 slots, whichever is smaller;
                    // element i lies at offset + 31 + 9 * i, so the third point (i = 2) starts at
                    // offset + 49.
                    for (int i = 0; i < array_length && i < 50; i++)
                    {
                        var element = FloatCoordTransformer.ToObject(array, offset + 28 + reading_shift);
                        result.VisitPoints.Add(element);
                        reading_shift += 9;
                    }
                }
                result.Path = PathTransformer.ToObject(array, offset + 481);
                return result;
            }
        }
    
        public static void ToArray(MarkersDTO obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                array[offset] = 1;
            }
            else
            {
                array[offset] = 0;
                Serializator.WriteLongObject(array, obj.AccountId, offset + 1);
                FloatCoordTransformer.ToArray(obj.LandingPoint, array, offset + 10);
                FloatCoordTransformer.ToArray(obj.TargetPoint, array, offset + 19);
                if (obj.VisitPoints == null)
                {
                    array[offset + 28] = 1;
                }
                else
                {
                    array[offset + 28] = 0;
                    // The full list size is written as the count, but at most 50 elements follow;
                    // the reader caps its loop at 50 too, so both sides agree.
                    Serializator.WriteShort(array, (short)obj.VisitPoints.Count, offset + 29);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.VisitPoints)
                    {
                        FloatCoordTransformer.ToArray(element, array, offset + 28 + writing_shift);
                        writing_shift += 9;
                        i++;
                        if (i == 50)
                            break;
                    }
                }
                // Path starts at offset + 481 = 28 + 3 + 50 * 9, right after the last visit-point
                // slot, whether the list was null, short or full.
                PathTransformer.ToArray(obj.Path, array, offset + 481);
            }
        }
    
        public static byte[] ToArray(MarkersDTO obj)
        {
            var array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
    
        public static int GetArraySize()
        {
            return 2285;
        }
    }
}
