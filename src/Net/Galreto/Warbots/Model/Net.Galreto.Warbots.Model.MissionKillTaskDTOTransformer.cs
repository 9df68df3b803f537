/*
 * Maps MissionKillTaskDTO to an 11-byte record: a null flag, then Kind and Race as 3-byte nullable
 * shorts at offsets 1 and 4, then Amount as a 4-byte integer at 7.
 */
using System;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionKillTaskDTOTransformer
	{
		public static MissionKillTaskDTO ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MissionKillTaskDTO ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
				return null;

			var returnValue = ObjectsPool.Get();
			{
				// Enum values travel as 16-bit numbers; a null short leaves Kind null, and any
				// other value is cast back through int to the enum.
				var getInt16 = Deserializator.ReadShortObject(array, offset + 1);
				if (getInt16 == null)
				returnValue.Kind = null;
				else
				returnValue.Kind = (AborigineKind)(int)getInt16;
			}
			{
				var getInt16 = Deserializator.ReadShortObject(array, offset + 4);
				if (getInt16 == null)
				returnValue.Race = null;
				else
				returnValue.Race = (AborigineRace)(int)getInt16;
			}
			returnValue.Amount = Deserializator.ReadInteger(array, offset + 7);

			return returnValue;
		}

		public static void ToArray(MissionKillTaskDTO obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset] = 1;
				return;
			}
			array[offset] = 0;
			// Kind is cast from enum to int to Int16, so only values that fit in 16 bits
			// round-trip unchanged.
			Int16? Int16;
			Int16 = null;
			if (obj.Kind != null)
			{
				Int16 = (Int16)(int)obj.Kind;
			}
			Serializator.WriteShortObject(array, Int16, offset + 1);
			Int16? Int16_2;
			Int16_2 = null;
			if (obj.Race != null)
			{
				Int16_2 = (Int16)(int)obj.Race;
			}
			Serializator.WriteShortObject(array, Int16_2, offset + 4);
			Serializator.WriteInteger(array, obj.Amount, offset + 7);
		}


		#region Optimization

		private static readonly ObjectPool<MissionKillTaskDTO> ObjectsPool = new ObjectPool<MissionKillTaskDTO>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static byte[] ToArray(MissionKillTaskDTO obj)
		{
			var resultArray = ArraysPool.Get();
			ToArray(obj, resultArray, 0);
			return resultArray;
		}

		public static int GetArraySize()
		{
			// 1 flag + 3 + 3 + 4 = 11 bytes; MissionObjectiveDTOTransformer hard-codes this 11 as
			// its kill-task stride.
			return 11;
		}

		#endregion

	}
}
