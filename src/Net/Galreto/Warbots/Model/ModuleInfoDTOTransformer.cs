/*
 * Converts ModuleInfoDTO to and from a 3296-byte record made of a null flag, ModuleId,
 * ProductionReady and three capped set blocks. Each block is a null flag, a two-byte count and a
 * run of element slots sized for its cap, so the next block's offset is fixed whatever count is
 * written. Elements go through GradeTransformer, ModuleDependenceTransformer and
 * GradeResearchInfoTransformer, whose record sizes must equal the strides used here: 110, 106 and
 * 25 bytes.
 */
namespace Net.Galreto.Warbots.Model
{

	using System;
	using System.Collections.Generic;
	using Net.Galreto.Warbots.Serialization;

	public class ModuleInfoDTOTransformer
	{
		private static readonly ObjectPool<ModuleInfoDTO> ObjectsPool = new ObjectPool<ModuleInfoDTO>(2);

		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static ModuleInfoDTO ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static ModuleInfoDTO ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			ModuleInfoDTO obj = ObjectsPool.Get();
			obj.ModuleId = Deserializator.ReadString(array, offset + 1);
			// The boolean takes one byte at 103, so the Grades block flag sits at 104.
			obj.ProductionReady = Deserializator.ReadBoolean(array, offset + 103);
			// In the Grades block the count is at 105 and 106 and element k starts at offset + 107
			// + 110k, leaving room for 24 elements that end at 2746.
			if(array[offset + 104] == 1)
			{
				obj.Grades = null;
			}
			else
			{
				int gradesLength = Deserializator.ReadShort(array, offset + 105);
				obj.Grades = new HashSet<Grade>();
				int gradesOffset = 3;
				for(int gradesIndex = 0; gradesIndex < gradesLength; gradesIndex++)
				{
					Grade gradesValue = GradeTransformer.ToObject(array, offset + 104 + gradesOffset);
					obj.Grades.Add(gradesValue);
					gradesOffset += 110;
				}
			}
			// The dependency block starts at 2747, with its count at 2748 and 106-byte elements
			// from 2750, and its three slots end at 3067.
			if(array[offset + 2747] == 1)
			{
				obj.ModuleDependencies = null;
			}
			else
			{
				int moduleDependenciesLength = Deserializator.ReadShort(array, offset + 2748);
				obj.ModuleDependencies = new HashSet<ModuleDependence>();
				int moduleDependenciesOffset = 3;
				for(int moduleDependenciesIndex = 0; moduleDependenciesIndex < moduleDependenciesLength; moduleDependenciesIndex++)
				{
					ModuleDependence moduleDependenciesValue = ModuleDependenceTransformer.ToObject(array, offset + 2747 + moduleDependenciesOffset);
					obj.ModuleDependencies.Add(moduleDependenciesValue);
					moduleDependenciesOffset += ModuleDependenceTransformer.GetArraySize();
				}
			}
			// The research block starts at 3068, with its count at 3069 and 25-byte elements from
			// 3071, and its nine slots end at 3295, the record's last byte.
			if(array[offset + 3068] == 1)
			{
				obj.GradesResearchInfo = null;
			}
			else
			{
				int gradesResearchInfoLength = Deserializator.ReadShort(array, offset + 3069);
				obj.GradesResearchInfo = new HashSet<GradeResearchInfo>();
				int gradesResearchInfoOffset = 3;
				for(int gradesResearchInfoIndex = 0; gradesResearchInfoIndex < gradesResearchInfoLength; gradesResearchInfoIndex++)
				{
					GradeResearchInfo gradesResearchInfoValue = GradeResearchInfoTransformer.ToObject(array, offset + 3068 + gradesResearchInfoOffset);
					obj.GradesResearchInfo.Add(gradesResearchInfoValue);
					gradesResearchInfoOffset += 25;
				}
			}
			return obj;
		}

		/// <summary>
		/// Mirrors ToObject offset for offset, and a null set writes only its flag. A null element
		/// in ModuleDependencies is written by ModuleDependenceTransformer as flag 1 in its slot,
		/// and it reads back as a null entry in the set.
		/// </summary>
		public static void ToArray(ModuleInfoDTO obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				Serializator.WriteString(array, obj.ModuleId, offset + 1, 50);
				Serializator.WriteBoolean(array, obj.ProductionReady, offset + 103);
				if(obj.Grades == null)
				{
					array[offset + 104] = 1;
				}
				else
				{
					array[offset + 104] = 0;
					// Example: a set of 30 grades writes count 24 and stops after the 24th
					// element, and HashSet enumeration order decides which 24 those are.
					Serializator.WriteShort(array, (short) Math.Min(obj.Grades.Count, 24), offset + 105);
					int gradesOffset = 3;
					int gradesCounter = 0;
					foreach(Grade gradesIterator in obj.Grades)
					{
						GradeTransformer.ToArray(gradesIterator, array, offset + 104 + gradesOffset);
						gradesOffset += 110;
						if(++gradesCounter == 24)
						{
							break;
						}
					}
				}
				if(obj.ModuleDependencies == null)
				{
					array[offset + 2747] = 1;
				}
				else
				{
					array[offset + 2747] = 0;
					Serializator.WriteShort(array, (short) Math.Min(obj.ModuleDependencies.Count, 3), offset + 2748);
					int moduleDependenciesOffset = 3;
					int moduleDependenciesCounter = 0;
					foreach(ModuleDependence moduleDependenciesIterator in obj.ModuleDependencies)
					{
						ModuleDependenceTransformer.ToArray(moduleDependenciesIterator, array, offset + 2747 + moduleDependenciesOffset);
						moduleDependenciesOffset += ModuleDependenceTransformer.GetArraySize();
						if(++moduleDependenciesCounter == 3)
						{
							break;
						}
					}
				}
				if(obj.GradesResearchInfo == null)
				{
					array[offset + 3068] = 1;
				}
				else
				{
					array[offset + 3068] = 0;
					Serializator.WriteShort(array, (short) Math.Min(obj.GradesResearchInfo.Count, 9), offset + 3069);
					int gradesResearchInfoOffset = 3;
					int gradesResearchInfoCounter = 0;
					foreach(GradeResearchInfo gradesResearchInfoIterator in obj.GradesResearchInfo)
					{
						GradeResearchInfoTransformer.ToArray(gradesResearchInfoIterator, array, offset + 3068 + gradesResearchInfoOffset);
						gradesResearchInfoOffset += 25;
						if(++gradesResearchInfoCounter == 9)
						{
							break;
						}
					}
				}
			}
		}

		public static byte[] ToArray(ModuleInfoDTO obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		/// <summary>
		/// Equals 3071 + 9 × 25, the end of the last research slot.
		/// </summary>
		public static int GetArraySize()
		{
			return 3296;
		}
	}

}
