/*
 * Serializes a Tile into a fixed 24-byte record and back. The record holds a null flag at byte 0,
 * a string slot at bytes 1 to 18 and a 2-byte rotation at 19. Bytes 21 to 23 hold a nullable short
 * with the reflection direction as its numeric enum value.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class TileTransformer
	{
	    private static readonly ObjectPool<Tile> ObjectsPool = new ObjectPool<Tile>(2);
	    private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static Tile ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static Tile ToObject (byte[] array, int offset)
		{
		    if (array[offset] == (byte)1)
			{
				return null;
			}
			// All three Tile fields are assigned below, so nothing from an earlier use of the
			// pooled instance survives.
			var obj = ObjectsPool.Get();
			
			obj.FileName = Deserializator.ReadString ( array, offset + 1 );
			obj.Rotate = Deserializator.ReadShort ( array, offset + 19 );
			Int16? temp_ReflectDirection = Deserializator.ReadShortObject ( array, offset + 21 );
			if(!temp_ReflectDirection.HasValue){
				obj.ReflectDirection = null;
			}else{
				// The cast accepts any short, including numbers that are not defined
				// TileReflectDirection members.
				obj.ReflectDirection = (TileReflectDirection)temp_ReflectDirection.Value;
			}
			
			return obj;
		}

		public static void ToArray (Tile obj, byte[] array, int offset)
		{
			if( obj == null )
			{
				array[offset] = 1;
				return;
			}
			
			array[offset] = 0;
			
			// The string slot spans 18 bytes, up to offset+18. That equals 2 × 8 + 2, the same
			// limit-to-slot ratio used for the account strings.
			Serializator.WriteString ( array, obj.FileName, offset + 1, 8 );
			Serializator.WriteShort ( array, obj.Rotate, offset + 19 );
			Int16? temp_ReflectDirection = null;
			if(obj.ReflectDirection != null){
				// Runs only inside the null check, so the nullable enum always has a value to
				// convert.
				temp_ReflectDirection = (Int16)obj.ReflectDirection;
			}
			
			Serializator.WriteShortObject ( array, temp_ReflectDirection, offset + 21 );
		}
	
		public static byte[] ToArray (Tile obj)
		{
		    var array = ArraysPool.Get();
			ToArray( obj, array, 0 );
			return array;
		}
		
		public static int GetArraySize()
		{
			return 24;
		}
	}
}
