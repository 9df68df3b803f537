/*
 * Serializes a Triangle into a 31-byte record. The record holds an object flag, a list flag and a
 * 2-byte point count at offset 2. Point records of 9 bytes each follow from offset 4 and are
 * handled by PointTransformer.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class TriangleTransformer
	{
	    private static readonly ObjectPool<Triangle> ObjectsPool = new ObjectPool<Triangle>(2);
	    private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static Triangle ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static Triangle ToObject (byte[] array, int offset)
		{
		    if (array[offset] == (byte)1)
			{
				return null;
			}
			var obj = ObjectsPool.Get();
			
			if( array[offset + 1] == (byte)1 )
			{
				obj.Points = null;
			}
			else
			{
				obj.Points = new List<Point>();
				
				// Reads the count written by ToArray; each point is then taken as a 9-byte record.
				int count = Deserializator.ReadShort ( array, offset + 2 );
				// i starts at 3 and is added to offset + 1, so the first point sits at offset+4
				// and the second at offset+13.
				int i = 3;
				for ( int j = 0; j < count ; j ++ )
				{
					var dto = (PointTransformer.ToObject ( array, offset + 1 + i ));
					obj.Points.Add(dto);
					
					i += 9;
				}
			}
			
			return obj;
		}

		public static void ToArray (Triangle obj, byte[] array, int offset)
		{
			if( obj == null )
			{
				array[offset] = 1;
				return;
			}
			
			array[offset] = 0;
			
			if( obj.Points == null )
			{
				array[offset + 1] = 1;
			}
			else
			{
				array[offset + 1] = 0;
				Serializator.WriteShort ( array, (Int16)obj.Points.Count, offset + 2 );
				
				int i = 3;
				int j = 0;
				foreach ( var temp in obj.Points )
				{
					PointTransformer.ToArray ( temp, array, offset + 1 + i );
					i += 9;
					j ++;
					
					// Stops after three points, which is all the room the record has: 3 × 9 point
					// bytes.
					if( j >= 3 )
					{
						break;
					}
				}
			}
		}
	
		public static byte[] ToArray (Triangle obj)
		{
		    var array = ArraysPool.Get();
			ToArray( obj, array, 0 );
			return array;
		}
		
		public static int GetArraySize()
		{
			// 31 = 2 flags + 2 count bytes + 3 × 9 point bytes.
			return 31;
		}
	}
}
