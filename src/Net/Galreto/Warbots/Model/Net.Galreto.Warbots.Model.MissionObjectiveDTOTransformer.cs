/*
 * Serializes MissionObjectiveDTO into a 212-byte record. After the null flag come two nullable
 * enum shorts, Amount, a 42-byte slot for AborigineTypeId and BossCount. Next comes the kill-task
 * set: a flag, a count and up to ten 11-byte MissionKillTaskDTO records. A 42-byte slot for
 * FaunaTypeId ends the record. Nested kill tasks are handed to MissionKillTaskDTOTransformer at
 * computed offsets.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
 using System.Linq;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionObjectiveDTOTransformer
	{
		public static MissionObjectiveDTO ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MissionObjectiveDTO ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
				return null;

			var returnValue = ObjectsPool.Get();
			{
				var getInt16 = Deserializator.ReadShortObject(array, offset + 1);
				if (getInt16 == null)
				returnValue.Type = null;
				else
				returnValue.Type = (MissionObjectiveType)(int)getInt16;
			}
			{
				var getInt16 = Deserializator.ReadShortObject(array, offset + 4);
				if (getInt16 == null)
				returnValue.ResourceType = null;
				else
				returnValue.ResourceType = (ResourceType)(int)getInt16;
			}
			returnValue.Amount = Deserializator.ReadInteger(array, offset + 7);
			// AborigineTypeId occupies bytes 11-52; the writer caps it at 20 through WriteString.
			returnValue.AborigineTypeId = Deserializator.ReadString(array, offset + 11);
			returnValue.BossCount = Deserializator.ReadInteger(array, offset + 53);
			if (array[offset + 57] == 1) 
				returnValue.KillTasks = null;
			else
			{
				// Kill tasks start at 60 (57 + 3), and task n begins at 60 + 11n; at most ten are
				// read, so the list always ends by byte 170.
				returnValue.KillTasks = new HashSet<MissionKillTaskDTO>();
				var killTasksCount = Deserializator.ReadShort(array, offset + 58);
				var offsetKillTasks = 3;
				for (var i = 0; i < killTasksCount && i < 10; i ++)
				{
					var item = MissionKillTaskDTOTransformer.ToObject(array, offset + 57 + offsetKillTasks);
					// MissionKillTaskDTO does not override equality, so the set compares by
					// reference and keeps every distinct decoded task; a null task record decodes
					// to null and can be added once.
					returnValue.KillTasks.Add(item);
					offsetKillTasks += 11;
				}
			}
			returnValue.FaunaTypeId = Deserializator.ReadString(array, offset + 170);

			return returnValue;
		}

		public static void ToArray(MissionObjectiveDTO obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset] = 1;
				return;
			}
			array[offset] = 0;
			Int16? Int16;
			Int16 = null;
			if (obj.Type != null)
			{
				Int16 = (Int16)(int)obj.Type;
			}
			Serializator.WriteShortObject(array, Int16, offset + 1);
			Int16? Int16_2;
			Int16_2 = null;
			if (obj.ResourceType != null)
			{
				Int16_2 = (Int16)(int)obj.ResourceType;
			}
			Serializator.WriteShortObject(array, Int16_2, offset + 4);
			Serializator.WriteInteger(array, obj.Amount, offset + 7);
			Serializator.WriteString(array, obj.AborigineTypeId, offset + 11, 20);
			Serializator.WriteInteger(array, obj.BossCount, offset + 53);
			if (obj.KillTasks == null)
			{
				array[offset + 57] = 1;
			}
			else
			{
				array[offset + 57] = 0;
				var KillTasksCount = obj.KillTasks.Count;
				Serializator.WriteShort(array, (short)KillTasksCount, offset + 58);
				var offsetKillTasks = 3;
				var count = 0;
				// HashSet enumeration order decides which task lands in which slot and, when there
				// are more than ten, which ones are dropped.
				foreach (var elem in obj.KillTasks)
				{
					MissionKillTaskDTOTransformer.ToArray(elem, array, offset + 57 + offsetKillTasks);
					offsetKillTasks += 11;
					count += 1;
					if (count == 10)
						break;
				}
			}
			// FaunaTypeId starts right after all ten kill-task slots, whether or not they are
			// used, so its offset never depends on the count.
			Serializator.WriteString(array, obj.FaunaTypeId, offset + 170, 20);
		}


		#region Optimization

		private static readonly ObjectPool<MissionObjectiveDTO> ObjectsPool = new ObjectPool<MissionObjectiveDTO>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static byte[] ToArray(MissionObjectiveDTO obj)
		{
			var resultArray = ArraysPool.Get();
			ToArray(obj, resultArray, 0);
			return resultArray;
		}

		public static int GetArraySize()
		{
			// 170 bytes up to FaunaTypeId plus its 42-byte slot = 212.
			return 212;
		}

		#endregion

	}
}
