/*
 * Converts a MissionAccountResult to and from a fixed 7079-byte record in which every field sits
 * at a constant offset. Byte 0 is the null flag; the scalars, strings and nested Statistics record
 * run to byte 530, then eight collection blocks alternate with more scalars until the Schemes
 * block ends at byte 7078. Each collection block is a null flag, a short count and a fixed number
 * of fixed-size slots, so a short or null collection never moves the fields after it. ToObject and
 * the three-argument ToArray must use identical offsets and slot limits to stay in step.
 */
using System;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Model
{
    
    public class MissionAccountResultTransformer
    {
        /// <summary>
        /// Each successful read takes its result object from this pool instead of constructing one
        /// with new.
        /// </summary>
        private static readonly ObjectPool<MissionAccountResult> ObjectsPool = new ObjectPool<MissionAccountResult>(2);
        /// <summary>
        /// The pool is given GetArraySize(), 7079, the length a whole record needs.
        /// </summary>
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
    
        public static MissionAccountResult ToObject(byte[] array)
        {
            // Reads a record that begins at the first byte of the array.
            return ToObject(array, 0);
        }
    
        /// <summary>
        /// A present record needs the bytes from offset through offset + 7078; a null record reads
        /// only the flag byte.
        /// </summary>
        public static MissionAccountResult ToObject(byte[] array, int offset)
        {
            // Only a flag of exactly 1 means null, and then no other byte is read.
            if (array[offset] == 1)
            {
                return null;
            }
            else
            {
                var result = ObjectsPool.Get();
                // AccountId takes bytes 1 to 8; Statistics, a nested record with its own layout,
                // takes the 33 bytes from 9 to 41.
                result.AccountId = Deserializator.ReadLong(array, offset + 1);
                result.Statistics = MissionAccountStatisticsTransformer.ToObject(array, offset + 9);
                // Each string field owns 102 bytes: NickName 42 to 143, AvatarId 144 to 245, and
                // later Password 277 to 378.
                result.NickName = Deserializator.ReadString(array, offset + 42);
                result.AvatarId = Deserializator.ReadString(array, offset + 144);
                result.Mmr = Deserializator.ReadLong(array, offset + 246);
                result.Rate = Deserializator.ReadInteger(array, offset + 254);
                result.RespawnCount = Deserializator.ReadInteger(array, offset + 258);
                result.KillCount = Deserializator.ReadInteger(array, offset + 262);
                result.TotalDamage = Deserializator.ReadLong(array, offset + 266);
                // PvpFinishKind is stored as a nullable short in bytes 274 to 276 and cast back to
                // the enum; a stored number with no matching MissionFinishKind member still casts
                // without error.
                var tmp_PvpFinishKind_479 = Deserializator.ReadShortObject(array, offset + 274);
                if (tmp_PvpFinishKind_479 == null)
                    result.PvpFinishKind = null;
                else
                    result.PvpFinishKind = (MissionFinishKind) tmp_PvpFinishKind_479.Value;
                result.Password = Deserializator.ReadString(array, offset + 277);
                // Nineteen 8-byte longs follow back to back from 379, RatePointsChange through
                // DecrementOre at 523, ending at byte 530; for example MinedGas is the third, at
                // 379 + 2 * 8 = 395.
                result.RatePointsChange = Deserializator.ReadLong(array, offset + 379);
                result.MinedOre = Deserializator.ReadLong(array, offset + 387);
                result.MinedGas = Deserializator.ReadLong(array, offset + 395);
                result.MinedSilver = Deserializator.ReadLong(array, offset + 403);
                result.SpentGas = Deserializator.ReadLong(array, offset + 411);
                result.SpentOre = Deserializator.ReadLong(array, offset + 419);
                result.SpentSilver = Deserializator.ReadLong(array, offset + 427);
                result.RigsCreatedCount = Deserializator.ReadLong(array, offset + 435);
                result.TurretsCreatedCount = Deserializator.ReadLong(array, offset + 443);
                result.ReputationEarthChildren = Deserializator.ReadLong(array, offset + 451);
                result.ReputationKepler = Deserializator.ReadLong(array, offset + 459);
                result.ReputationSpaceBrothers = Deserializator.ReadLong(array, offset + 467);
                result.ReputationRaleneaUnion = Deserializator.ReadLong(array, offset + 475);
                result.BonusGold = Deserializator.ReadLong(array, offset + 483);
                result.BonusSilver = Deserializator.ReadLong(array, offset + 491);
                result.BonusGas = Deserializator.ReadLong(array, offset + 499);
                result.BonusOre = Deserializator.ReadLong(array, offset + 507);
                result.DecrementGas = Deserializator.ReadLong(array, offset + 515);
                result.DecrementOre = Deserializator.ReadLong(array, offset + 523);
                // The AborigineKills block spans 531 to 1603: a null flag at 531, a short count at
                // 532 and 533, then ten 107-byte slots from 534, so 531 + 3 + 10 * 107 = 1604 is
                // where the next block begins.
                if (array[offset + 531] == 1)
                {
                    result.AborigineKills = null;
                }
                else
                {
                    // Any flag other than 1 gives a new set, which stays empty when the stored
                    // count is zero or negative.
                    result.AborigineKills = new System.Collections.Generic.HashSet<MissionAborigineKillResult>();
                    var array_length = Deserializator.ReadShort(array, offset + 532);
                    var reading_shift = 3;
                    // The loop stops at the stored count or at the ten slots, whichever is
                    // smaller; slot i begins at offset + 534 + 107 * i.
                    for (int i = 0; i < array_length && i < 10; i++)
                    {
                        var element = MissionAborigineKillResultTransformer.ToObject(array, offset + 531 + reading_shift);
                        // A slot whose own flag is 1 comes back as null, which the set accepts as
                        // an entry.
                        result.AborigineKills.Add(element);
                        reading_shift += 107;
                    }
                }
                // WarbotKills has its flag at 1604, its count at 1605 and twenty 111-byte slots
                // from 1607; the last slot, i = 19, starts at 1607 + 19 * 111 = 3716 and ends at
                // 3826, just before the LeftImpacts block.
                if (array[offset + 1604] == 1)
                {
                    result.WarbotKills = null;
                }
                else
                {
                    result.WarbotKills = new System.Collections.Generic.HashSet<MissionWarbotKillResult>();
                    var array_length = Deserializator.ReadShort(array, offset + 1605);
                    var reading_shift = 3;
                    for (int i = 0; i < array_length && i < 20; i++)
                    {
                        var element = MissionWarbotKillResultTransformer.ToObject(array, offset + 1604 + reading_shift);
                        result.WarbotKills.Add(element);
                        reading_shift += 111;
                    }
                }
                // LeftImpacts has its flag at 3827, its count at 3828 and five 115-byte slots from
                // 3830, ending at 3830 + 575 - 1 = 4404.
                if (array[offset + 3827] == 1)
                {
                    result.LeftImpacts = null;
                }
                else
                {
                    result.LeftImpacts = new System.Collections.Generic.HashSet<MissionUsedImpactResult>();
                    // The stride of 115 here must equal the one ToArray uses for this block, or
                    // later slots would be read from the wrong bytes.
                    var array_length = Deserializator.ReadShort(array, offset + 3828);
                    var reading_shift = 3;
                    for (int i = 0; i < array_length && i < 5; i++)
                    {
                        var element = MissionUsedImpactResultTransformer.ToObject(array, offset + 3827 + reading_shift);
                        result.LeftImpacts.Add(element);
                        reading_shift += 115;
                    }
                }
                // DiedBots, ArtifactIds, Modules and Schemes share one shape, a flag, a short
                // count and five 103-byte String50 slots, 518 bytes in all; DiedBots runs from
                // 4405 to 4922.
                if (array[offset + 4405] == 1)
                {
                    result.DiedBots = null;
                }
                else
                {
                    result.DiedBots = new System.Collections.Generic.HashSet<String50>();
                    var array_length = Deserializator.ReadShort(array, offset + 4406);
                    var reading_shift = 3;
                    for (int i = 0; i < array_length && i < 5; i++)
                    {
                        var element = String50Transformer.ToObject(array, offset + 4405 + reading_shift);
                        result.DiedBots.Add(element);
                        reading_shift += 103;
                    }
                }
                // Two ints at 4923 and 4927 are followed by seven longs from 4931 through
                // PvpMMRDiff at 4979, ending at byte 4986.
                result.StartWarbots = Deserializator.ReadInteger(array, offset + 4923);
                result.FinishedWarbots = Deserializator.ReadInteger(array, offset + 4927);
                result.TotalToAboDamage = Deserializator.ReadLong(array, offset + 4931);
                result.TotalToBotsDamage = Deserializator.ReadLong(array, offset + 4939);
                result.TotalToBuildingsDamage = Deserializator.ReadLong(array, offset + 4947);
                result.DestroyedWarbots = Deserializator.ReadLong(array, offset + 4955);
                result.DiedWarbots = Deserializator.ReadLong(array, offset + 4963);
                result.PvpRateDiff = Deserializator.ReadLong(array, offset + 4971);
                result.PvpMMRDiff = Deserializator.ReadLong(array, offset + 4979);
                // ArtifactIds occupies 4987 to 5504, directly after the scalars that end at 4986.
                if (array[offset + 4987] == 1)
                {
                    result.ArtifactIds = null;
                }
                else
                {
                    result.ArtifactIds = new System.Collections.Generic.HashSet<String50>();
                    var array_length = Deserializator.ReadShort(array, offset + 4988);
                    var reading_shift = 3;
                    for (int i = 0; i < array_length && i < 5; i++)
                    {
                        var element = String50Transformer.ToObject(array, offset + 4987 + reading_shift);
                        result.ArtifactIds.Add(element);
                        reading_shift += 103;
                    }
                }
                // Modules is read into a List, so every read element is kept in slot order; the
                // set-based blocks instead go through the element type's equality when adding.
                // This block occupies 5505 to 6022.
                if (array[offset + 5505] == 1)
                {
                    result.Modules = null;
                }
                else
                {
                    result.Modules = new System.Collections.Generic.List<String50>();
                    var array_length = Deserializator.ReadShort(array, offset + 5506);
                    var reading_shift = 3;
                    for (int i = 0; i < array_length && i < 5; i++)
                    {
                        var element = String50Transformer.ToObject(array, offset + 5505 + reading_shift);
                        result.Modules.Add(element);
                        reading_shift += 103;
                    }
                }
                // Impacts uses 107-byte ImpactInfoDTO slots: 6023 + 3 + 5 * 107 = 6561, where
                // Schemes starts.
                if (array[offset + 6023] == 1)
                {
                    result.Impacts = null;
                }
                else
                {
                    result.Impacts = new System.Collections.Generic.HashSet<ImpactInfoDTO>();
                    var array_length = Deserializator.ReadShort(array, offset + 6024);
                    var reading_shift = 3;
                    for (int i = 0; i < array_length && i < 5; i++)
                    {
                        var element = ImpactInfoDTOTransformer.ToObject(array, offset + 6023 + reading_shift);
                        result.Impacts.Add(element);
                        reading_shift += 107;
                    }
                }
                // Schemes, the last block, ends at 6561 + 518 - 1 = 7078, the final byte of the
                // 7079-byte record.
                if (array[offset + 6561] == 1)
                {
                    result.Schemes = null;
                }
                else
                {
                    result.Schemes = new System.Collections.Generic.HashSet<String50>();
                    var array_length = Deserializator.ReadShort(array, offset + 6562);
                    var reading_shift = 3;
                    for (int i = 0; i < array_length && i < 5; i++)
                    {
                        var element = String50Transformer.ToObject(array, offset + 6561 + reading_shift);
                        result.Schemes.Add(element);
                        reading_shift += 103;
                    }
                }
                return result;
            }
        }
    
        /// <summary>
        /// Writes the record at offset with the same offsets ToObject reads; for a present object
        /// the array needs the bytes from offset through offset + 7078.
        /// </summary>
        public static void ToArray(MissionAccountResult obj, byte[] array, int offset)
        {
            if (obj == null)
            {
                // For null only the flag byte is written; the rest of the 7079-byte area keeps its
                // previous contents.
                array[offset] = 1;
            }
            else
            {
                array[offset] = 0;
                Serializator.WriteLong(array, obj.AccountId, offset + 1);
                MissionAccountStatisticsTransformer.ToArray(obj.Statistics, array, offset + 9);
                // Strings are written with 50 as the last argument, and each keeps its full
                // 102-byte area, so the next field's offset does not depend on the string.
                Serializator.WriteString(array, obj.NickName, offset + 42, 50);
                Serializator.WriteString(array, obj.AvatarId, offset + 144, 50);
                Serializator.WriteLong(array, obj.Mmr, offset + 246);
                Serializator.WriteInteger(array, obj.Rate, offset + 254);
                Serializator.WriteInteger(array, obj.RespawnCount, offset + 258);
                Serializator.WriteInteger(array, obj.KillCount, offset + 262);
                Serializator.WriteLong(array, obj.TotalDamage, offset + 266);
                // The enum is narrowed to a short for WriteShortObject, with null kept as null; a
                // member value outside the short range would not read back unchanged.
                short? result_PvpFinishKind_479 = null;
                if (obj.PvpFinishKind != null)
                    result_PvpFinishKind_479 = (short)obj.PvpFinishKind.Value;
                Serializator.WriteShortObject(array, result_PvpFinishKind_479, offset + 274);
                Serializator.WriteString(array, obj.Password, offset + 277, 50);
                Serializator.WriteLong(array, obj.RatePointsChange, offset + 379);
                Serializator.WriteLong(array, obj.MinedOre, offset + 387);
                Serializator.WriteLong(array, obj.MinedGas, offset + 395);
                Serializator.WriteLong(array, obj.MinedSilver, offset + 403);
                Serializator.WriteLong(array, obj.SpentGas, offset + 411);
                Serializator.WriteLong(array, obj.SpentOre, offset + 419);
                Serializator.WriteLong(array, obj.SpentSilver, offset + 427);
                Serializator.WriteLong(array, obj.RigsCreatedCount, offset + 435);
                Serializator.WriteLong(array, obj.TurretsCreatedCount, offset + 443);
                Serializator.WriteLong(array, obj.ReputationEarthChildren, offset + 451);
                Serializator.WriteLong(array, obj.ReputationKepler, offset + 459);
                Serializator.WriteLong(array, obj.ReputationSpaceBrothers, offset + 467);
                Serializator.WriteLong(array, obj.ReputationRaleneaUnion, offset + 475);
                Serializator.WriteLong(array, obj.BonusGold, offset + 483);
                Serializator.WriteLong(array, obj.BonusSilver, offset + 491);
                Serializator.WriteLong(array, obj.BonusGas, offset + 499);
                Serializator.WriteLong(array, obj.BonusOre, offset + 507);
                Serializator.WriteLong(array, obj.DecrementGas, offset + 515);
                Serializator.WriteLong(array, obj.DecrementOre, offset + 523);
                if (obj.AborigineKills == null)
                {
                    array[offset + 531] = 1;
                }
                else
                {
                    array[offset + 531] = 0;
                    // The set's full size is written as the count, yet at most ten elements
                    // follow; ToObject caps its loop at ten too, so the two agree even when the
                    // set is larger.
                    Serializator.WriteShort(array, (short)obj.AborigineKills.Count, offset + 532);
                    var writing_shift = 3;
                    var i = 0;
                    // Slot order follows the set's enumeration order.
                    foreach (var element in obj.AborigineKills)
                    {
                        MissionAborigineKillResultTransformer.ToArray(element, array, offset + 531 + writing_shift);
                        writing_shift += 107;
                        i++;
                        // Stopping at ten keeps writes inside this block; an eleventh element
                        // would start at 534 + 10 * 107 = 1604, the WarbotKills flag.
                        if (i == 10)
                            break;
                    }
                }
                if (obj.WarbotKills == null)
                {
                    array[offset + 1604] = 1;
                }
                else
                {
                    array[offset + 1604] = 0;
                    Serializator.WriteShort(array, (short)obj.WarbotKills.Count, offset + 1605);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.WarbotKills)
                    {
                        MissionWarbotKillResultTransformer.ToArray(element, array, offset + 1604 + writing_shift);
                        writing_shift += 111;
                        i++;
                        // Twenty is the WarbotKills slot limit, matching the 20 in ToObject; a
                        // twenty-first element would start at 1607 + 20 * 111 = 3827, the
                        // LeftImpacts flag.
                        if (i == 20)
                            break;
                    }
                }
                if (obj.LeftImpacts == null)
                {
                    array[offset + 3827] = 1;
                }
                else
                {
                    array[offset + 3827] = 0;
                    Serializator.WriteShort(array, (short)obj.LeftImpacts.Count, offset + 3828);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.LeftImpacts)
                    {
                        MissionUsedImpactResultTransformer.ToArray(element, array, offset + 3827 + writing_shift);
                        writing_shift += 115;
                        i++;
                        // The limit of five must equal the 5 in ToObject and fit the space before
                        // DiedBots at 4405.
                        if (i == 5)
                            break;
                    }
                }
                if (obj.DiedBots == null)
                {
                    array[offset + 4405] = 1;
                }
                else
                {
                    array[offset + 4405] = 0;
                    Serializator.WriteShort(array, (short)obj.DiedBots.Count, offset + 4406);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.DiedBots)
                    {
                        String50Transformer.ToArray(element, array, offset + 4405 + writing_shift);
                        writing_shift += 103;
                        i++;
                        if (i == 5)
                            break;
                    }
                }
                // The scalars after DiedBots start at 4923, right after its fifth slot.
                Serializator.WriteInteger(array, obj.StartWarbots, offset + 4923);
                Serializator.WriteInteger(array, obj.FinishedWarbots, offset + 4927);
                Serializator.WriteLong(array, obj.TotalToAboDamage, offset + 4931);
                Serializator.WriteLong(array, obj.TotalToBotsDamage, offset + 4939);
                Serializator.WriteLong(array, obj.TotalToBuildingsDamage, offset + 4947);
                Serializator.WriteLong(array, obj.DestroyedWarbots, offset + 4955);
                Serializator.WriteLong(array, obj.DiedWarbots, offset + 4963);
                Serializator.WriteLong(array, obj.PvpRateDiff, offset + 4971);
                Serializator.WriteLong(array, obj.PvpMMRDiff, offset + 4979);
                if (obj.ArtifactIds == null)
                {
                    array[offset + 4987] = 1;
                }
                else
                {
                    array[offset + 4987] = 0;
                    Serializator.WriteShort(array, (short)obj.ArtifactIds.Count, offset + 4988);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.ArtifactIds)
                    {
                        String50Transformer.ToArray(element, array, offset + 4987 + writing_shift);
                        writing_shift += 103;
                        i++;
                        if (i == 5)
                            break;
                    }
                }
                if (obj.Modules == null)
                {
                    array[offset + 5505] = 1;
                }
                else
                {
                    array[offset + 5505] = 0;
                    // Modules is a List, so its first five entries in list order are the ones
                    // stored.
                    Serializator.WriteShort(array, (short)obj.Modules.Count, offset + 5506);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.Modules)
                    {
                        String50Transformer.ToArray(element, array, offset + 5505 + writing_shift);
                        writing_shift += 103;
                        i++;
                        if (i == 5)
                            break;
                    }
                }
                if (obj.Impacts == null)
                {
                    array[offset + 6023] = 1;
                }
                else
                {
                    array[offset + 6023] = 0;
                    Serializator.WriteShort(array, (short)obj.Impacts.Count, offset + 6024);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.Impacts)
                    {
                        ImpactInfoDTOTransformer.ToArray(element, array, offset + 6023 + writing_shift);
                        // ImpactInfoDTO slots advance by 107, the same shift the reader uses for
                        // this block.
                        writing_shift += 107;
                        i++;
                        if (i == 5)
                            break;
                    }
                }
                if (obj.Schemes == null)
                {
                    array[offset + 6561] = 1;
                }
                else
                {
                    array[offset + 6561] = 0;
                    Serializator.WriteShort(array, (short)obj.Schemes.Count, offset + 6562);
                    var writing_shift = 3;
                    var i = 0;
                    foreach (var element in obj.Schemes)
                    {
                        String50Transformer.ToArray(element, array, offset + 6561 + writing_shift);
                        writing_shift += 103;
                        i++;
                        // The fifth Schemes slot starts at 6564 + 4 * 103 = 6976 and ends at 7078,
                        // the last byte counted by GetArraySize.
                        if (i == 5)
                            break;
                    }
                }
            }
        }
    
        /// <summary>
        /// Takes an array from ArraysPool, writes the record at offset 0 and hands that pooled
        /// array to the caller.
        /// </summary>
        public static byte[] ToArray(MissionAccountResult obj)
        {
            var array = ArraysPool.Get();
            ToArray(obj, array, 0);
            return array;
        }
    
        public static int GetArraySize()
        {
            // 7079 is the end of the Schemes block, 6561 + 3 + 5 * 103; changing any field size or
            // slot limit shifts every later offset and this total together.
            return 7079;
        }
    }
}
