/*
 * Writes and reads MissionResult as one 78471-byte record with fixed offsets. Scalars and the
 * mission-type id come first. A nested MissionTypeDTO record at offset 122 is handled by
 * MissionTypeDTOTransformer. Up to ten 7079-byte MissionAccountResult records follow, and the
 * scoring fields and timestamps close the record. Every later offset is a literal, so any change
 * in a nested record's size shifts everything after it and must be repeated in ToObject, ToArray
 * and GetArraySize.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
 using System.Linq;

namespace Net.Galreto.Warbots.Model
{
	public  class MissionResultTransformer
	{
		public static MissionResult ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		public static MissionResult ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
				return null;

			var returnValue = ObjectsPool.Get();
			returnValue.MissionId = Deserializator.ReadLong(array, offset + 1);
			returnValue.OwnerAccountId = Deserializator.ReadLong(array, offset + 9);
			{
				var getInt16 = Deserializator.ReadShortObject(array, offset + 17);
				if (getInt16 == null)
				returnValue.PvpMode = null;
				else
				returnValue.PvpMode = (PvPBattleMode)(int)getInt16;
			}
			// The MissionTypeId slot spans bytes 20-121 (102 bytes), and the writer caps the
			// string at 50.
			returnValue.MissionTypeId = Deserializator.ReadString(array, offset + 20);
			// The nested MissionTypeDTO record fills bytes 122-7620, which is 7499 bytes including
			// its own null flag.
			returnValue.MissionTypeInfo = MissionTypeDTOTransformer.ToObject(array, offset + 122);
			returnValue.MissionDuration = Deserializator.ReadInteger(array, offset + 7621);
			returnValue.Completed = Deserializator.ReadBoolean(array, offset + 7625);
			// AccountResults: the flag is at 7626 and the count at 7627-7628, and result n starts
			// at 7629 + 7079n, so ten slots end at 78419.
			if (array[offset + 7626] == 1) 
				returnValue.AccountResults = null;
			else
			{
				returnValue.AccountResults = new System.Collections.Generic.HashSet<MissionAccountResult>();
				var accountResultsCount = Deserializator.ReadShort(array, offset + 7627);
				var offsetAccountResults = 3;
				// Reading stops after ten results, whatever count is stored.
				for (var i = 0; i < accountResultsCount && i < 10; i ++)
				{
					var item = MissionAccountResultTransformer.ToObject(array, offset + 7626 + offsetAccountResults);
					returnValue.AccountResults.Add(item);
					offsetAccountResults += 7079;
				}
			}
			// The trailing fields sit after all ten result slots, so their offsets are the same
			// for any number of results.
			returnValue.Stars = Deserializator.ReadInteger(array, offset + 78419);
			returnValue.MaxPoints = Deserializator.ReadLong(array, offset + 78423);
			returnValue.Points = Deserializator.ReadLong(array, offset + 78431);
			returnValue.PveRate = Deserializator.ReadInteger(array, offset + 78439);
			returnValue.Star1coef = Deserializator.ReadFloat(array, offset + 78443);
			returnValue.Star2coef = Deserializator.ReadFloat(array, offset + 78447);
			returnValue.Star3coef = Deserializator.ReadFloat(array, offset + 78451);
			returnValue.StartTimestamp = Deserializator.ReadLong(array, offset + 78455);
			returnValue.FinishTimestamp = Deserializator.ReadLong(array, offset + 78463);

			return returnValue;
		}

		public static void ToArray(MissionResult obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset] = 1;
				return;
			}
			array[offset] = 0;
			Serializator.WriteLong(array, obj.MissionId, offset + 1);
			Serializator.WriteLong(array, obj.OwnerAccountId, offset + 9);
			Int16? Int16;
			Int16 = null;
			if (obj.PvpMode != null)
			{
				Int16 = (Int16)(int)obj.PvpMode;
			}
			Serializator.WriteShortObject(array, Int16, offset + 17);
			Serializator.WriteString(array, obj.MissionTypeId, offset + 20, 50);
			MissionTypeDTOTransformer.ToArray(obj.MissionTypeInfo, array, offset + 122);
			Serializator.WriteInteger(array, obj.MissionDuration, offset + 7621);
			Serializator.WriteBoolean(array, obj.Completed, offset + 7625);
			if (obj.AccountResults == null)
			{
				array[offset + 7626] = 1;
			}
			else
			{
				array[offset + 7626] = 0;
				var AccountResultsCount = obj.AccountResults.Count;
				Serializator.WriteShort(array, (short)AccountResultsCount, offset + 7627);
				var offsetAccountResults = 3;
				var count = 0;
				// Results are written in HashSet enumeration order, and any beyond the tenth are
				// not stored.
				foreach (var elem in obj.AccountResults)
				{
					MissionAccountResultTransformer.ToArray(elem, array, offset + 7626 + offsetAccountResults);
					offsetAccountResults += 7079;
					count += 1;
					if (count == 10)
						break;
				}
			}
			Serializator.WriteInteger(array, obj.Stars, offset + 78419);
			Serializator.WriteLong(array, obj.MaxPoints, offset + 78423);
			Serializator.WriteLong(array, obj.Points, offset + 78431);
			Serializator.WriteInteger(array, obj.PveRate, offset + 78439);
			Serializator.WriteFloat(array, obj.Star1coef, offset + 78443);
			Serializator.WriteFloat(array, obj.Star2coef, offset + 78447);
			Serializator.WriteFloat(array, obj.Star3coef, offset + 78451);
			Serializator.WriteLong(array, obj.StartTimestamp, offset + 78455);
			Serializator.WriteLong(array, obj.FinishTimestamp, offset + 78463);
		}


		#region Optimization

		private static readonly ObjectPool<MissionResult> ObjectsPool = new ObjectPool<MissionResult>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static byte[] ToArray(MissionResult obj)
		{
			var resultArray = ArraysPool.Get();
			ToArray(obj, resultArray, 0);
			return resultArray;
		}

		public static int GetArraySize()
		{
			// 78419 + 4 + 8 + 8 + 4 + 3×4 + 8 + 8 = 78471.
			return 78471;
		}

		#endregion

	}
}
