/*
 * Converts ModulesCount to and from a 199-byte record made of a null flag, eight four-byte
 * counters, and two set blocks that each hold up to ten 8-byte elements. Each block is a flag
 * byte, a two-byte count and ten slots, 83 bytes in all, so the counters after a block sit at
 * fixed offsets however many elements it holds. Elements go through
 * ChasisTypeModulesCountTransformer and GunTypeModulesCountTransformer, whose records must be 8
 * bytes for the stride here to match.
 */
namespace Net.Galreto.Warbots.Model
{

	using System;
	using System.Collections.Generic;
	using Net.Galreto.Warbots.Serialization;

	public class ModulesCountTransformer
	{
		private static readonly ObjectPool<ModulesCount> ObjectsPool = new ObjectPool<ModulesCount>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static ModulesCount ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static ModulesCount ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			ModulesCount obj = ObjectsPool.Get();
			obj.InternalModulesCount = Deserializator.ReadInteger(array, offset + 1);
			obj.ChasisCount = Deserializator.ReadInteger(array, offset + 5);
			// The chassis block has its flag at 9, its count at 10 and 11, and element k at offset
			// + 12 + 8k. The tenth slot ends at 91, so BodiesCount follows at 92.
			if(array[offset + 9] == 1)
			{
				obj.ChasisTypeModulesCount = null;
			}
			else
			{
				int chasisTypeModulesCountLength = Deserializator.ReadShort(array, offset + 10);
				// A new set is built on each read, and elements the set considers equal are stored
				// once, so it can end smaller than the count read.
				obj.ChasisTypeModulesCount = new HashSet<ChasisTypeModulesCount>();
				int chasisTypeModulesCountOffset = 3;
				for(int chasisTypeModulesCountIndex = 0; chasisTypeModulesCountIndex < chasisTypeModulesCountLength; chasisTypeModulesCountIndex++)
				{
					ChasisTypeModulesCount chasisTypeModulesCountValue = ChasisTypeModulesCountTransformer.ToObject(array, offset + 9 + chasisTypeModulesCountOffset);
					obj.ChasisTypeModulesCount.Add(chasisTypeModulesCountValue);
					chasisTypeModulesCountOffset += 8;
				}
			}
			// Four counters follow in a row at 92, 96, 100 and 104, each four bytes wide.
			obj.BodiesCount = Deserializator.ReadInteger(array, offset + 92);
			obj.HandsCount = Deserializator.ReadInteger(array, offset + 96);
			obj.ScannersCount = Deserializator.ReadInteger(array, offset + 100);
			obj.GunsCount = Deserializator.ReadInteger(array, offset + 104);
			// The gun block mirrors the chassis block 99 bytes later, with its flag at 108, its
			// count at 109, elements from 111 and the last slot ending at 190.
			if(array[offset + 108] == 1)
			{
				obj.GunTypeModulesCount = null;
			}
			else
			{
				int gunTypeModulesCountLength = Deserializator.ReadShort(array, offset + 109);
				obj.GunTypeModulesCount = new HashSet<GunTypeModulesCount>();
				int gunTypeModulesCountOffset = 3;
				for(int gunTypeModulesCountIndex = 0; gunTypeModulesCountIndex < gunTypeModulesCountLength; gunTypeModulesCountIndex++)
				{
					GunTypeModulesCount gunTypeModulesCountValue = GunTypeModulesCountTransformer.ToObject(array, offset + 108 + gunTypeModulesCountOffset);
					obj.GunTypeModulesCount.Add(gunTypeModulesCountValue);
					gunTypeModulesCountOffset += 8;
				}
			}
			obj.ImpactsCount = Deserializator.ReadInteger(array, offset + 191);
			obj.ArtifactsCount = Deserializator.ReadInteger(array, offset + 195);
			return obj;
		}

		/// <summary>
		/// Writes the layout ToObject reads, and a null obj writes only the flag byte, leaving the
		/// other 198 bytes as they were.
		/// </summary>
		public static void ToArray(ModulesCount obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteInteger(array, obj.InternalModulesCount, offset + 1);
				Serializator.WriteInteger(array, obj.ChasisCount, offset + 5);
				if(obj.ChasisTypeModulesCount == null)
				{
					array[offset + 9] = 1;
				}
				else
				{
					array[offset + 9] = 0;
					// Example: a set of 12 elements writes count 10 and the first ten yielded by
					// enumeration, filling 12 to 91. A set of 3 writes count 3 and fills only 12
					// to 35, leaving 36 to 91 untouched.
					Serializator.WriteShort(array, (short) Math.Min(obj.ChasisTypeModulesCount.Count, 10), offset + 10);
					int chasisTypeModulesCountOffset = 3;
					int chasisTypeModulesCountCounter = 0;
					foreach(ChasisTypeModulesCount chasisTypeModulesCountIterator in obj.ChasisTypeModulesCount)
					{
						ChasisTypeModulesCountTransformer.ToArray(chasisTypeModulesCountIterator, array, offset + 9 + chasisTypeModulesCountOffset);
						chasisTypeModulesCountOffset += 8;
						if(++chasisTypeModulesCountCounter == 10)
						{
							break;
						}
					}
				}
				Serializator.WriteInteger(array, obj.BodiesCount, offset + 92);
				Serializator.WriteInteger(array, obj.HandsCount, offset + 96);
				Serializator.WriteInteger(array, obj.ScannersCount, offset + 100);
				Serializator.WriteInteger(array, obj.GunsCount, offset + 104);
				if(obj.GunTypeModulesCount == null)
				{
					array[offset + 108] = 1;
				}
				else
				{
					array[offset + 108] = 0;
					Serializator.WriteShort(array, (short) Math.Min(obj.GunTypeModulesCount.Count, 10), offset + 109);
					int gunTypeModulesCountOffset = 3;
					int gunTypeModulesCountCounter = 0;
					foreach(GunTypeModulesCount gunTypeModulesCountIterator in obj.GunTypeModulesCount)
					{
						GunTypeModulesCountTransformer.ToArray(gunTypeModulesCountIterator, array, offset + 108 + gunTypeModulesCountOffset);
						gunTypeModulesCountOffset += 8;
						if(++gunTypeModulesCountCounter == 10)
						{
							break;
						}
					}
				}
				Serializator.WriteInteger(array, obj.ImpactsCount, offset + 191);
				Serializator.WriteInteger(array, obj.ArtifactsCount, offset + 195);
			}
		}

		public static byte[] ToArray(ModulesCount obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		/// <summary>
		/// ArtifactsCount's four bytes at 195 end at 198, giving 199.
		/// </summary>
		public static int GetArraySize()
		{
			return 199;
		}
	}

}
