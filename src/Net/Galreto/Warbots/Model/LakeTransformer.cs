/*
 * Serializes Lake as a 1404-byte record made of a null marker, a second null marker for Circles, a
 * 2-byte count and up to 100 fixed 14-byte Circle records written by CircleTransformer. The size
 * 1404 is 4 header bytes plus 100 * 14. ToObject rebuilds a new HashSet from as many records as
 * the stored count says.
 */
using System;
using Net.Galreto.Warbots.Serialization;
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Model
{
  public class LakeTransformer
  {
	private static readonly ObjectPool<Lake> ObjectsPool = new ObjectPool<Lake>(2);
	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

    public static Lake ToObject(byte[] array)
    {
      return ToObject(array, 0);
    }
    
    public static Lake ToObject(byte[] array, int offset)
    {
        if (array[offset] == 1)
      {
        return null;
      }
      Lake result = ObjectsPool.Get();
      if (array[offset + 1] == 1) result.Circles = null;
      else
      {
        result.Circles = new HashSet<Circle>();
        int len = Deserializator.ReadShort(array, offset + 2);
        // pos starts at 3 and is added to offset+1, so the first Circle lands at offset+4, just
        // after the count's two bytes. Element i therefore sits at offset+4+14*i.
        int pos = 3;
        for (int i = 0; i < len; i++)
        {
          Circle el = CircleTransformer.ToObject(array, offset + 1 + pos);
          result.Circles.Add(el);
          pos += 14;
        }
      }
      return result;
    }

	public static void ToArray(Lake obj, byte[] array, int offset)
    {
      if (obj == null)
      {
        array[offset] = 1;
        return;
      }
      array[offset] = 0;
      if (obj.Circles == null) array[offset + 1] = 1;
      else
      {
        array[offset + 1] = 0;
        // The count is capped at 100 so the elements fit the record. With 150 circles, 100 are
        // stored, and which ones are kept follows the HashSet's enumeration order, which is not
        // defined.
        Serializator.WriteShort(array, (short)Math.Min(obj.Circles.Count, 100), offset + 2);
        int pos = 3;
        int counter = 0;
        foreach (Circle el in obj.Circles)
        {
          CircleTransformer.ToArray(el, array, offset + 1 + pos);
          pos += 14;
          counter++;
          if (counter == 100) break;
        }
      }
    }

    public static byte[] ToArray(Lake obj)
    {
      byte[] result = ArraysPool.Get();
      ToArray(obj, result, 0);
      return result;
    }

    public static int GetArraySize()
    {
      return 1404;
    }
  }
}
