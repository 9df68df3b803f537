/*
 * Serializes a Tree into a fixed 22-byte record. The record holds a null flag, a 4-byte Type at 1
 * and the Center point as a nested 9-byte PointTransformer record at 5 to 13. Two 4-byte floats
 * follow at 14 and 18.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class TreeTransformer
	{
	    private static readonly ObjectPool<Tree> ObjectsPool = new ObjectPool<Tree>(2);
	    private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static Tree ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static Tree ToObject (byte[] array, int offset)
		{
		    if (array[offset] == (byte)1)
			{
				return null;
			}
			// Every Tree field is assigned below, so nothing from an earlier use of the pooled
			// instance survives.
			var obj = ObjectsPool.Get();
			
			obj.Type = Deserializator.ReadInteger ( array, offset + 1 );
			// Whatever PointTransformer returns for offset+5 is stored unchanged, so a null result
			// leaves Center null while the tree itself is present.
			obj.Center = (PointTransformer.ToObject ( array, offset + 5 ));
			obj.Height = Deserializator.ReadFloat ( array, offset + 14 );
			obj.Radius = Deserializator.ReadFloat ( array, offset + 18 );
			
			return obj;
		}

		public static void ToArray (Tree obj, byte[] array, int offset)
		{
			if( obj == null )
			{
				array[offset] = 1;
				return;
			}
			
			array[offset] = 0;
			
			Serializator.WriteInteger ( array, obj.Type, offset + 1 );
			PointTransformer.ToArray ( obj.Center, array, offset + 5 );
			Serializator.WriteFloat ( array, obj.Height, offset + 14 );
			Serializator.WriteFloat ( array, obj.Radius, offset + 18 );
		}
	
		public static byte[] ToArray (Tree obj)
		{
		    var array = ArraysPool.Get();
			ToArray( obj, array, 0 );
			return array;
		}
		
		public static int GetArraySize()
		{
			// 22 = 1 flag + 4 type bytes + 9 point bytes + 4 + 4 float bytes.
			return 22;
		}
	}
}
