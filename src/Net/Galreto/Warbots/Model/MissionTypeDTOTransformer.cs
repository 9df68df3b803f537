/*
 * Converts a MissionTypeDTO to and from a fixed 7499-byte record, using a leading null flag, a
 * fixed offset for each field, and the objective and completion-result transformers for nested
 * values. ToObject and ToArray must agree on every offset, so changing one field's width shifts
 * every later offset in both methods and the value GetArraySize returns. The single-argument
 * overloads work at offset 0. The array-returning ToArray takes its buffer from ArraysPool, and
 * ToObject takes its instance from ObjectsPool.
 */
namespace Net.Galreto.Warbots.Model
{

	using System;
	using System.Collections.Generic;
	using Net.Galreto.Warbots.Serialization;

	public class MissionTypeDTOTransformer
	{
		/// <summary>
		/// Pool that supplies the instance ToObject fills in, in place of a direct construction.
		/// </summary>
		private static readonly ObjectPool<MissionTypeDTO> ObjectsPool = new ObjectPool<MissionTypeDTO>(2);

		/// <summary>
		/// Passes the record length from GetArraySize to the pool that backs the one-argument
		/// ToArray.
		/// </summary>
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

		public static MissionTypeDTO ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}

		/// <summary>
		/// A first byte of 1 means the whole value was null, and any other byte means the fields
		/// follow. Every field sits at a fixed distance from offset, so a record can be embedded
		/// anywhere inside a larger buffer.
		/// </summary>
		public static MissionTypeDTO ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1)
			{
				return null;
			}
			MissionTypeDTO obj = ObjectsPool.Get();
			obj.Id = Deserializator.ReadString(array, offset + 1);
			// Nullable shorts take three bytes here (67 to 69), so MaxMissionDuration starts at
			// 70. Any short becomes a MissionTypeKind by a plain cast, even one with no named
			// member, because C# enum casts do not validate the value.
			short? kindDeserializedValue = Deserializator.ReadShortObject(array, offset + 67);
			if (kindDeserializedValue == null)
			{
				obj.Kind = null;
			}
			else
			{
				obj.Kind = (MissionTypeKind) kindDeserializedValue.Value;
			}
			obj.MaxMissionDuration = Deserializator.ReadInteger(array, offset + 70);
			// QuestGiverId occupies 74 to 139, the same 66-byte width as Id at 1 to 66.
			obj.QuestGiverId = Deserializator.ReadString(array, offset + 74);
			short? regionDeserializedValue = Deserializator.ReadShortObject(array, offset + 140);
			if (regionDeserializedValue == null)
			{
				obj.Region = null;
			}
			else
			{
				obj.Region = (MapRegionType) regionDeserializedValue.Value;
			}
			short? urbanizationDeserializedValue = Deserializator.ReadShortObject(array, offset + 143);
			if (urbanizationDeserializedValue == null)
			{
				obj.Urbanization = null;
			}
			else
			{
				obj.Urbanization = (UrbanizationType) urbanizationDeserializedValue.Value;
			}
			// The objectives block has a flag at 146, a short count at 147 and 148, and 212-byte
			// elements from 149. Element k starts at offset + 149 + 212k, so k = 9 starts at 2057
			// and the tenth slot ends at 2268.
			if(array[offset + 146] == 1)
			{
				obj.Objectives = null;
			}
			else
			{
				int objectivesLength = Deserializator.ReadShort(array, offset + 147);
				// A new set is built on each read, and items the set considers equal are stored
				// once, so it can hold fewer entries than objectivesLength.
				obj.Objectives = new HashSet<MissionObjectiveDTO>();
				int objectivesOffset = 3;
				for(int objectivesIndex = 0; objectivesIndex < objectivesLength; objectivesIndex++)
				{
					MissionObjectiveDTO objectivesValue = MissionObjectiveDTOTransformer.ToObject(array, offset + 146 + objectivesOffset);
					obj.Objectives.Add(objectivesValue);
					objectivesOffset += 212;
				}
			}
			// The completion result always starts at 2269, just past room for ten objectives,
			// whatever count was read, and it runs to 7494 before Rate.
			obj.CompleteResult = MissionCompleteResultDTOTransformer.ToObject(array, offset + 2269);
			obj.Rate = Deserializator.ReadInteger(array, offset + 7495);
			return obj;
		}

		/// <summary>
		/// Writes obj at offset in the layout ToObject reads, and array needs GetArraySize() bytes
		/// from offset. A null obj writes only the flag byte and leaves the rest of its region as
		/// it was.
		/// </summary>
		public static void ToArray(MissionTypeDTO obj, byte[] array, int offset)
		{
			if(obj == null)
			{
				array[offset] = 1;
			}
			else
			{
				array[offset] = 0;
				// The 32 is the length limit passed to the writer, while the slot from 1 to 66 is
				// 66 bytes wide.
				Serializator.WriteString(array, obj.Id, offset + 1, 32);
				short? kindSerializableValue = null;
				if (obj.Kind != null)
				{
					MissionTypeKind kindNotNullableValue = (MissionTypeKind) obj.Kind;
					kindSerializableValue = (short) kindNotNullableValue;
				}
				Serializator.WriteShortObject(array, kindSerializableValue, offset + 67);
				Serializator.WriteInteger(array, obj.MaxMissionDuration, offset + 70);
				Serializator.WriteString(array, obj.QuestGiverId, offset + 74, 32);
				short? regionSerializableValue = null;
				if (obj.Region != null)
				{
					MapRegionType regionNotNullableValue = (MapRegionType) obj.Region;
					regionSerializableValue = (short) regionNotNullableValue;
				}
				Serializator.WriteShortObject(array, regionSerializableValue, offset + 140);
				short? urbanizationSerializableValue = null;
				if (obj.Urbanization != null)
				{
					UrbanizationType urbanizationNotNullableValue = (UrbanizationType) obj.Urbanization;
					urbanizationSerializableValue = (short) urbanizationNotNullableValue;
				}
				Serializator.WriteShortObject(array, urbanizationSerializableValue, offset + 143);
				// Only the elements actually written are touched, so with fewer than ten, the
				// unused slots before 2269 keep whatever the buffer held.
				if(obj.Objectives == null)
				{
					array[offset + 146] = 1;
				}
				else
				{
					array[offset + 146] = 0;
					// The count written here is capped at 10, matching the loop below, which writes at
					// most 10 items.
					Serializator.WriteShort(array, (short) Math.Min(obj.Objectives.Count, 10), offset + 147);
					int objectivesOffset = 3;
					int objectivesCounter = 0;
					// HashSet enumeration order is not defined, so when there are more than ten
					// objectives, which ten get written depends on that order.
					foreach(MissionObjectiveDTO objectivesIterator in obj.Objectives)
					{
						MissionObjectiveDTOTransformer.ToArray(objectivesIterator, array, offset + 146 + objectivesOffset);
						objectivesOffset += 212;
						if(++objectivesCounter == 10)
						{
							break;
						}
					}
				}
				MissionCompleteResultDTOTransformer.ToArray(obj.CompleteResult, array, offset + 2269);
				Serializator.WriteInteger(array, obj.Rate, offset + 7495);
			}
		}

		/// <summary>
		/// The caller receives a pooled buffer with the record at index 0.
		/// </summary>
		public static byte[] ToArray(MissionTypeDTO obj)
		{
			byte[] result = ArraysPool.Get();
			ToArray(obj, result, 0);
			return result;
		}

		/// <summary>
		/// Rate's four bytes at 7495 end at 7498, giving 7499, and this value must change whenever
		/// any offset above changes.
		/// </summary>
		public static int GetArraySize()
		{
			return 7499;
		}
	}

}
