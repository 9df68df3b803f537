/*
 * Converts a Warbot to and from a fixed 10132-byte record. The layout is a null flag, the name and
 * an in-garage boolean, then five nested module records. Fourteen gun slots follow, then a bounded
 * list of internal-module records. Each nested part is handled by its own transformer at a fixed
 * offset. The read and write sides must keep the same offsets and the same slot order. This
 * transformer's ObjectPool and ByteArrayPool are created with 2.
 */
using Net.Galreto.Warbots.Model;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class WarbotTransformer {

	 	private static readonly ObjectPool<Warbot> ObjectsPool = new ObjectPool<Warbot>(2);

	    	private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static Warbot ToObject (byte[] array)
		{
			return ToObject(array, 0);
		}

		public static Warbot ToObject (byte[] array, int offset)
		{
			// A flag byte of 1 marks a null warbot, and nothing after it is read.
			if (array[offset] == 1)        		    return null;

			var item = ObjectsPool.Get();


			// Name has bytes 1–82; ToArray writes it with a limit of 40.
			item.Name = Deserializator.ReadString(array, offset + 1);			
			item.InGarage = Deserializator.ReadBoolean(array, offset + 83);			
			// Offsets give each nested record's size. Chassis has 360 bytes, body 366, each hand
			// 377 and the scanner 353.
			item.ChasisModuleInstance = ChasisModuleInstanceTransformer.ToObject(array, offset + 84);			
			item.BodyModuleInstance = BodyModuleInstanceTransformer.ToObject(array, offset + 444);			
			item.LeftHandModuleInstance = HandModuleInstanceTransformer.ToObject(array, offset + 810);			
			item.RightHandModuleInstance = HandModuleInstanceTransformer.ToObject(array, offset + 1187);			
			item.ScannerModuleInstance = ScannerModuleInstanceTransformer.ToObject(array, offset + 1564);			
			// Gun slots are 386 bytes apart from 1917 to 6935. On the wire they run D, E, F, I, H,
			// G, K, M, N, O, P, Q, Y, Z, so reordering either side breaks the other.
			item.GunD = GunModuleInstanceTransformer.ToObject(array, offset + 1917);			
			item.GunE = GunModuleInstanceTransformer.ToObject(array, offset + 2303);			
			item.GunF = GunModuleInstanceTransformer.ToObject(array, offset + 2689);			
			item.GunI = GunModuleInstanceTransformer.ToObject(array, offset + 3075);			
			item.GunH = GunModuleInstanceTransformer.ToObject(array, offset + 3461);			
			item.GunG = GunModuleInstanceTransformer.ToObject(array, offset + 3847);			
			item.GunK = GunModuleInstanceTransformer.ToObject(array, offset + 4233);			
			item.GunM = GunModuleInstanceTransformer.ToObject(array, offset + 4619);			
			item.GunN = GunModuleInstanceTransformer.ToObject(array, offset + 5005);			
			item.GunO = GunModuleInstanceTransformer.ToObject(array, offset + 5391);			
			item.GunP = GunModuleInstanceTransformer.ToObject(array, offset + 5777);			
			item.GunQ = GunModuleInstanceTransformer.ToObject(array, offset + 6163);			
			item.GunY = GunModuleInstanceTransformer.ToObject(array, offset + 6549);			
			// The list starts at 7321 with its own null flag, then a short count at 7322. Items
			// follow from 7324, 312 bytes each. The loop trusts the stored count. Each decoded
			// item, null included, is added in order.
			item.GunZ = GunModuleInstanceTransformer.ToObject(array, offset + 6935);			if (array[offset + 7321] == 1) {				item.InternalModulesInfo = null;			} else {				item.InternalModulesInfo = new List<Net.Galreto.Warbots.Model.InternalModuleInstanceInfoDTO>();				int itemsCount = Deserializator.ReadShort(array, offset + 7322);				int itemOffset = 3;				for (int i = 0; i < itemsCount; i++) {					var itemItem = InternalModuleInstanceInfoDTOTransformer.ToObject(array, offset + 7321 + itemOffset);					item.InternalModulesInfo.Add(itemItem);					itemOffset += 312;				}			}
			return item;
		}

		public static void ToArray(Warbot obj, byte[] array, int offset) {

			if (obj == null) { 
				array[offset] = 1; 
			} else { 
				array[offset] = 0;
				// The write mirrors the read. It stores at most 9 list items and drops any beyond
				// that; the count written is min(Count, 9). Nine items end exactly at 7324 + 9 ×
				// 312 = 10132.
				Serializator.WriteString(array, obj.Name, offset + 1, 40);				Serializator.WriteBoolean(array, obj.InGarage, offset + 83);				ChasisModuleInstanceTransformer.ToArray(obj.ChasisModuleInstance, array, offset + 84);				BodyModuleInstanceTransformer.ToArray(obj.BodyModuleInstance, array, offset + 444);				HandModuleInstanceTransformer.ToArray(obj.LeftHandModuleInstance, array, offset + 810);				HandModuleInstanceTransformer.ToArray(obj.RightHandModuleInstance, array, offset + 1187);				ScannerModuleInstanceTransformer.ToArray(obj.ScannerModuleInstance, array, offset + 1564);				GunModuleInstanceTransformer.ToArray(obj.GunD, array, offset + 1917);				GunModuleInstanceTransformer.ToArray(obj.GunE, array, offset + 2303);				GunModuleInstanceTransformer.ToArray(obj.GunF, array, offset + 2689);				GunModuleInstanceTransformer.ToArray(obj.GunI, array, offset + 3075);				GunModuleInstanceTransformer.ToArray(obj.GunH, array, offset + 3461);				GunModuleInstanceTransformer.ToArray(obj.GunG, array, offset + 3847);				GunModuleInstanceTransformer.ToArray(obj.GunK, array, offset + 4233);				GunModuleInstanceTransformer.ToArray(obj.GunM, array, offset + 4619);				GunModuleInstanceTransformer.ToArray(obj.GunN, array, offset + 5005);				GunModuleInstanceTransformer.ToArray(obj.GunO, array, offset + 5391);				GunModuleInstanceTransformer.ToArray(obj.GunP, array, offset + 5777);				GunModuleInstanceTransformer.ToArray(obj.GunQ, array, offset + 6163);				GunModuleInstanceTransformer.ToArray(obj.GunY, array, offset + 6549);				GunModuleInstanceTransformer.ToArray(obj.GunZ, array, offset + 6935);				if (obj.InternalModulesInfo == null) {					array[offset + 7321] = 1;				} else {					array[offset + 7321] = 0;					Serializator.WriteShort(array, (short)System.Math.Min(obj.InternalModulesInfo.Count, 9), offset + 7322);					int itemOffset = 3;					int count = 0;					foreach(var item in obj.InternalModulesInfo) {						InternalModuleInstanceInfoDTOTransformer.ToArray(item, array, offset + 7321 + itemOffset);						itemOffset += 312;						count++;						if (count == 9) break;					}				}
			}
		}

		public static byte[] ToArray(Warbot obj) 
		{
			// The array comes from the pool at GetArraySize length and is filled from offset 0.
			byte[] array = ArraysPool.Get();

			ToArray(obj, array, 0);

			return array;
		}

		/// <summary>
		/// 7324 plus nine 312-byte list items gives 10132.
		/// </summary>
		public static int GetArraySize()
		{
			return 10132;
		}
	}
}
