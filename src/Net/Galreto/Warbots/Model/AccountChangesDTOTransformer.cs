/*
 * Converts AccountChangesDTO to and from a fixed 141-byte record. Byte 0 is the null flag and
 * bytes 1 to 8 the account id. Byte 9 is the set's null flag, bytes 10 and 11 the item count, and
 * bytes 12 to 29 up to six danger types of 3 bytes each. Bytes 30 to 32 hold the selected type,
 * bytes 33 to 38 the target info written by its own transformer, and bytes 39 to 140 the powerup
 * id. ToObject and ToArray must use the same offsets.
 */
using Net.Galreto.Warbots.Model;
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    /// <summary>
    /// Для хранения изменений пользователя в комнате
    /// </summary>
    public class AccountChangesDTOTransformer
    {
        private static readonly ObjectPool<AccountChangesDTO> ObjectsPool = new ObjectPool<AccountChangesDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);

        #region ToObject
        public static AccountChangesDTO ToObject(byte[] array)
        {
            return ToObject(array, 0);
        }

        public static AccountChangesDTO ToObject(byte[] array, int offset)
        {
            if (array[offset] == 1) {return null;}
            // Every field is assigned below, so no value carries over from an earlier use of a
            // pooled object.
            AccountChangesDTO obj = ObjectsPool.Get();
            {
                obj.AccountId = Deserializator.ReadLong(array, 1 + offset);
            }
            {
                if (array[9 + offset] == 1) {
                    obj.VisibleDangerTypes = null;
                } else {
                    // A new set is built on each read. Equal values collapse, and null is a valid
                    // member.
                    obj.VisibleDangerTypes = new HashSet<DangerType?>();
                    {
                        int count = Deserializator.ReadShort(array, 10 + offset);
                        // Item i is read at 12 + 3i, so six items end at byte 29, just before the
                        // selected type at 30. The loop trusts the stored count, which ToArray
                        // never writes above 6.
                        int tmpOffset = 3;
                        for (int i = 0; i < count; i++)
                        {
                            DangerType? tmpVisibleDangerTypes;
                            var tmpVisibleDangerTypes_ = Deserializator.ReadShortObject(array, 9 + tmpOffset + offset);
                            if (!tmpVisibleDangerTypes_.HasValue) {
                                tmpVisibleDangerTypes = null;
                            } else {
                                tmpVisibleDangerTypes = (DangerType)tmpVisibleDangerTypes_.Value;
                            }
                            obj.VisibleDangerTypes.Add(tmpVisibleDangerTypes);
                            tmpOffset = tmpOffset + 3;
                        }
                    }
                }
            }
            {
                var tmpselectedDangerType = Deserializator.ReadShortObject(array, 30 + offset);
                if (!tmpselectedDangerType.HasValue) {
                    obj.SelectedDangerType = null;
                } else {
                    obj.SelectedDangerType = (DangerType)tmpselectedDangerType.Value;
                }
            }
            // Bytes 33 to 38 are reserved for the target info; its transformer reads from 33.
            obj.TargetInfo = TargetInfoDTOTransformer.ToObject(array, 33 + offset);
            // The string takes the remaining 102 bytes, from 39 up to 141.
            obj.PowerupId = Deserializator.ReadString(array, 39 + offset);
            return obj;
        }
        #endregion ToObject
        #region ToArray
        public static void ToArray(AccountChangesDTO obj, byte[] array, int offset)
        {
            if (obj != null)
            {
                array[offset] = 0;
                Serializator.WriteLong(array, obj.AccountId, 1 + offset);
                {
                    if (obj.VisibleDangerTypes == null) {
                        // When the set is null, bytes 10 to 29 are left as they were in the array.
                        array[9 + offset] = 1;
                    } else {
                        array[9 + offset] = 0;
                        // The stored count is the number of items written, at most 6.
                        Serializator.WriteShort(array, ((short)Math.Min(obj.VisibleDangerTypes.Count, 6)), 10 + offset);
                        int tmpOffset = 3;
                        int tmpCount = 0;
                        // HashSet enumeration order decides which items are kept. With eight
                        // types, only the first six enumerated are written. An empty set writes
                        // count 0 and nothing after it.
                        foreach (DangerType? tmpVisibleDangerTypes in obj.VisibleDangerTypes)
                        {
                            short? tmpVisibleDangerTypes_ = null;
                            if (tmpVisibleDangerTypes != null) {
                                tmpVisibleDangerTypes_ = (short)tmpVisibleDangerTypes;
                            }
                            Serializator.WriteShortObject(array, tmpVisibleDangerTypes_, 9 + tmpOffset + offset);
                            tmpOffset = tmpOffset + 3;
                            tmpCount ++ ;
                            if (tmpCount == 6) {break;}
                        }
                    }
                }
                {
                    short? tmpselectedDangerType = null;
                    if (obj.SelectedDangerType != null) {
                        tmpselectedDangerType = (short)obj.SelectedDangerType;
                    }
                    Serializator.WriteShortObject(array, tmpselectedDangerType, 30 + offset);
                }
                TargetInfoDTOTransformer.ToArray(obj.TargetInfo, array, 33 + offset);
                // The powerup id is written with a limit of 50 into the space from byte 39.
                Serializator.WriteString(array, obj.PowerupId, 39 + offset, 50);
            }
            else
            {
                array[offset] = 1;
            }
        }

        public static byte[] ToArray(AccountChangesDTO obj)
        {
            byte[] result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }
        #endregion ToArray
        #region GetArraySize
        public static int GetArraySize()
        {
            // Ends at byte 39 plus the 102 bytes for the powerup id.
            return 141 ;
        }
        #endregion GetArraySize
    }
}
