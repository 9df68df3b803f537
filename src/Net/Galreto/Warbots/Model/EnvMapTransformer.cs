/*
 * Serializes an EnvMap into one fixed 36292-byte record that includes three embedded lists written
 * through their item transformers. Each list starts with a null-flag byte and a short count, then
 * stores its items back to back. Each list also reserves room for a maximum number of items (400
 * designed objects, 40 checkpoints, 1200 tiles), so the next field sits at a fixed offset however
 * many items are present. Both directions cap a list at its maximum: reading clamps the stored
 * count, and writing stops its loop.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;


namespace Net.Galreto.Warbots.Model
{
    public class EnvMapTransformer
    {
        private static readonly ObjectPool<EnvMap> ObjectsPool = new ObjectPool<EnvMap>( 2 );
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool( GetArraySize(), 2 );


        public static EnvMap ToObject( byte[] array )
        {
            return ToObject( array, 0 );
        }

        public static EnvMap ToObject( byte[] array, int offset )
        {
            if ( array[ offset ] == 1 )
                return null;

            var obj = ObjectsPool.Get();
			obj.XSize = Deserializator.ReadInteger(array, offset + 1);
			obj.YSize = Deserializator.ReadInteger(array, offset + 5);
			obj.LightsId = Deserializator.ReadString(array, offset + 9);
			// LightsId, limited to 50 characters, fills +9 to +110, which puts Rotate at +111 and
			// the DesignedObjects header at +115.
			obj.Rotate = Deserializator.ReadFloat(array, offset + 111);
			{
				if (array[offset + 115] == 1)
					obj.DesignedObjects = null;
				else
				{
					obj.DesignedObjects = new List<DesignedObject>();
					// The stored count is clamped to 400 to match the write loop's cap. For
					// example, a 500-item list is written with count 500 but only 400 items, and
					// it reads back as 400.
					int arrayLen = Math.Min((int) Deserializator.ReadShort(array, offset + 116), 400);
					// Items begin 3 bytes into the list region, after the flag byte and the 2-byte
					// count.
					int pos = 3;
					for (int i = 0; i < arrayLen; i++)
					{
						DesignedObject item = DesignedObjectTransformer.ToObject(array, offset + 115 + pos);
						obj.DesignedObjects.Add(item);
						pos += DesignedObjectTransformer.GetArraySize();
					}
				}
			}
			{
				// 115 + 3 + 400 × 17 = 6918, so the checkpoint list starts right after the full
				// DesignedObjects region.
				if (array[offset + 6918] == 1)
					obj.WarbotsCheckPoints = null;
				else
				{
					obj.WarbotsCheckPoints = new List<CheckPoint>();
					int arrayLen = Math.Min((int) Deserializator.ReadShort(array, offset + 6919), 40);
					int pos = 3;
					for (int i = 0; i < arrayLen; i++)
					{
						CheckPoint item = CheckPointTransformer.ToObject(array, offset + 6918 + pos);
						obj.WarbotsCheckPoints.Add(item);
						pos += CheckPointTransformer.GetArraySize();
					}
				}
			}
			// The checkpoint region runs from +6918 to +7481, which leaves 560 bytes after its
			// 3-byte header for 40 items.
			obj.TilesMapSizeX = Deserializator.ReadInteger(array, offset + 7481);
			obj.TilesMapSizeY = Deserializator.ReadInteger(array, offset + 7485);
			{
				if (array[offset + 7489] == 1)
					obj.Tiles = null;
				else
				{
					obj.Tiles = new List<Tile>();
					int arrayLen = Math.Min((int) Deserializator.ReadShort(array, offset + 7490), 1200);
					int pos = 3;
					for (int i = 0; i < arrayLen; i++)
					{
						// Tiles have 36292 − 7489 − 3 = 28800 bytes after their header, which is
						// 24 bytes for each of 1200 items.
						Tile item = TileTransformer.ToObject(array, offset + 7489 + pos);
						obj.Tiles.Add(item);
						pos += TileTransformer.GetArraySize();
					}
				}
			}
            return obj;
        }

        public static void ToArray( EnvMap obj, byte[] array, int offset )
        {
            if ( obj == null )
            {
                array[ offset ] = 1;
                return;
            }
            array[ offset ] = 0;
			Serializator.WriteInteger(array, obj.XSize, offset + 1);
			Serializator.WriteInteger(array, obj.YSize, offset + 5);
			Serializator.WriteString(array, obj.LightsId, offset + 9, 50);
			Serializator.WriteFloat(array, obj.Rotate, offset + 111);
			if (obj.DesignedObjects == null)
				array[offset + 115] = 1;
			else
			{
				array[offset + 115] = 0;
				// Count is cast to short, so a list of more than 32767 items wraps to a negative
				// count, and Math.Min then keeps it negative, so it reads back as an empty list.
				Serializator.WriteShort(array, (short) obj.DesignedObjects.Count, offset + 116);
				int pos = 3;
				int itemIndex = 0;
				foreach (DesignedObject item in obj.DesignedObjects)
				{
					DesignedObjectTransformer.ToArray(item, array, offset + 115 + pos);
					pos += DesignedObjectTransformer.GetArraySize();
					itemIndex++;
					// Stops after 400 items, so the items stay inside the region that ends at
					// +6918.
					if (itemIndex == 400)
						break;
				}
			}
			if (obj.WarbotsCheckPoints == null)
				array[offset + 6918] = 1;
			else
			{
				array[offset + 6918] = 0;
				Serializator.WriteShort(array, (short) obj.WarbotsCheckPoints.Count, offset + 6919);
				int pos = 3;
				int itemIndex = 0;
				foreach (CheckPoint item in obj.WarbotsCheckPoints)
				{
					CheckPointTransformer.ToArray(item, array, offset + 6918 + pos);
					pos += CheckPointTransformer.GetArraySize();
					itemIndex++;
					if (itemIndex == 40)
						break;
				}
			}
			Serializator.WriteInteger(array, obj.TilesMapSizeX, offset + 7481);
			Serializator.WriteInteger(array, obj.TilesMapSizeY, offset + 7485);
			if (obj.Tiles == null)
				array[offset + 7489] = 1;
			else
			{
				array[offset + 7489] = 0;
				Serializator.WriteShort(array, (short) obj.Tiles.Count, offset + 7490);
				int pos = 3;
				int itemIndex = 0;
				foreach (Tile item in obj.Tiles)
				{
					TileTransformer.ToArray(item, array, offset + 7489 + pos);
					pos += TileTransformer.GetArraySize();
					itemIndex++;
					// Likewise, 1200 matches the Tiles read clamp and the space left before the
					// record ends at 36292.
					if (itemIndex == 1200)
						break;
				}
			}
        }

        public static byte[] ToArray( EnvMap obj )
        {
            var arr = ArraysPool.Get();
            ToArray( obj, arr, 0 );
            return arr;
        }
        

        public static int GetArraySize()
        {
            return 36292;
        }
    }
}
