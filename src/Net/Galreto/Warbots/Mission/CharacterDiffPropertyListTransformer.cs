/*
 * Decodes a binary list of per-character property changes into CharacterDiffProperty objects drawn
 * from a shared pool. Each record is an id byte, a property-code byte and a value. Records with
 * the same id fold into one object, whose setters raise the Dirty flag for each field that was
 * present.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Mission
{
	public class CharacterDiffPropertyListTransformer
	{
		private static readonly ObjectPool<CharacterDiffProperty> ObjectsPool = new ObjectPool<CharacterDiffProperty>(2);

		public static List<CharacterDiffProperty> ToObject(byte[] binaryData)
		{
			return CharacterDiffPropertyListTransformer.ToObject(binaryData, 0);
		}

		public static List<CharacterDiffProperty> ToObject(byte[] binaryData, int offset)
		{
			// A first byte of 1 marks a null list; otherwise the count is read as a short starting
			// at offset, and records begin two bytes in.
			bool nullFlag = (binaryData[offset] == 1);
			if (nullFlag)
			{
				return null;
			}
			List<CharacterDiffProperty> result = new List<CharacterDiffProperty>();
			int listLength = Deserializator.ReadShort(binaryData, offset);
			int shiftOffset = sizeof(ushort);
			for (int i = 0; i < listLength; i++)
			{
				byte id = Deserializator.ReadByte(binaryData, offset+shiftOffset);
				shiftOffset += sizeof(byte);
				// The linear Find keeps one object per id, at a worst-case cost of n squared
				// comparisons for n records.
				var obj = result.Find(p => p.Id == id);
				if (obj == null)
				{
					obj = ObjectsPool.Get();
					result.Add(obj);
					obj.Id = id;
				}
				byte propId = Deserializator.ReadByte(binaryData, offset+shiftOffset);
				shiftOffset += sizeof(byte);
				// Codes 1 to 5 and 16 select a field; an unknown code reads no value and does not
				// advance shiftOffset, so the next record starts at the following byte.
				switch(propId)
				{
					case 1:
					{
						obj.X = Deserializator.ReadFloat(binaryData, offset + shiftOffset);
						shiftOffset += sizeof(float);
						break;
					}
					case 2:
					{
						// Y is flipped against the map's height in world units: with SizeMapY 10,
						// SizeTile 2 and a received 3, Y becomes 17.
						obj.Y = GlobalSizeMap.SizeMapY * GlobalSizeMap.SizeTile - Deserializator.ReadFloat(binaryData, offset + shiftOffset);
						shiftOffset += sizeof(float);
						break;
					}
					case 3:
					{
						obj.AngleStance = Deserializator.ReadFloat(binaryData, offset + shiftOffset);
						shiftOffset += sizeof(float);
						break;
					}
					case 4:
					{
						obj.AngleBase = Deserializator.ReadFloat(binaryData, offset + shiftOffset);
						shiftOffset += sizeof(float);
						break;
					}
					case 5:
					{
						obj.Health = Deserializator.ReadInteger(binaryData, offset + shiftOffset);
						shiftOffset += sizeof(int);
						break;
					}
					case 16:
					{
						obj.Shield = Deserializator.ReadInteger(binaryData, offset + shiftOffset);
						shiftOffset += sizeof(int);
						break;
					}
				}
			}
			return result;
		}
	}
}
