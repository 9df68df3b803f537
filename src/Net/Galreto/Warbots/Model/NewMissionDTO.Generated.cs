/*
 * Converts a mission-start record to and from a fixed 1316-byte block in which every field sits at
 * a constant offset. ToArray writes a null flag at the block start and then each field in order.
 * Bot and impact elements are handed to their own transformers, which write into slots whose size
 * comes from their GetArraySize. ToObject reads the same offsets in the same order and caps each
 * list at five elements, as the writer does. Returned instances come from ObjectsPool and whole
 * blocks from ArraysPool.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using System;

namespace Net.Galreto.Warbots.Model {
    public class NewMissionDTOTransformer {
        /// <summary>
        /// Both pools are static, so every caller of this transformer shares them.
        /// </summary>
        private static readonly ObjectPool<NewMissionDTO> ObjectsPool = new ObjectPool<NewMissionDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(NewMissionDTOTransformer.GetArraySize(), 2);


        public static NewMissionDTO ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        /// <summary>
        /// The byte at offset holds 1 for a null record, and any other value means the record is
        /// present.
        /// </summary>
        public static NewMissionDTO ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            NewMissionDTO result = ObjectsPool.Get();

            // The string slot runs from +1 to +102, since the next field starts at +103.
            result.MissionTypeId = Deserializator.ReadString(array, 0 + offset + 1);
            result.AccountId = Deserializator.ReadLongObject(array, 0 + offset + 103);
            // The bot list section has its flag at +112, a two-byte count at +113, and elements
            // from +115 up to the Impacts flag at +675.
            if (array[offset + 112] == 1) { result.BotsToPlay = null; }
            else {
                result.BotsToPlay = new List<GlobalBotInfo>();
                // The count is clamped to five so the loop never reads more than five element
                // slots, even if the stored count is larger.
                int usedLengthBotsToPlay = Math.Min((int)Deserializator.ReadShort(array, 0 + offset + 113), 5);
                // The 3 skips the section flag and the two-byte count, so element i starts at
                // offset + 115 + i * GlobalBotInfoTransformer.GetArraySize().
                int offsetTmpBotsToPlay = 3;
                for (int i = 0; i < usedLengthBotsToPlay; i++) {
                    GlobalBotInfo tmpBotsToPlay = GlobalBotInfoTransformer.ToObject(array, 0 + offset + 112 + offsetTmpBotsToPlay);
                    result.BotsToPlay.Add(tmpBotsToPlay);
                    offsetTmpBotsToPlay += GlobalBotInfoTransformer.GetArraySize();
                }
            }
            // The impact list section has its flag at +675, its count at +676, and elements from
            // +678 up to MapIdHint at +1213.
            if (array[offset + 675] == 1) { result.Impacts = null; }
            else {
                result.Impacts = new List<ImpactInfoDTO>();
                int usedLengthImpacts = Math.Min((int)Deserializator.ReadShort(array, 0 + offset + 676), 5);
                int offsetTmpImpacts = 3;
                for (int i = 0; i < usedLengthImpacts; i++) {
                    ImpactInfoDTO tmpImpacts = ImpactInfoDTOTransformer.ToObject(array, 0 + offset + 675 + offsetTmpImpacts);
                    result.Impacts.Add(tmpImpacts);
                    offsetTmpImpacts += ImpactInfoDTOTransformer.GetArraySize();
                }
            }
            result.MapIdHint = Deserializator.ReadString(array, 0 + offset + 1213);
            // This last field is one byte at +1315, which brings the total to the 1316 returned by
            // GetArraySize.
            result.AutoMode = Deserializator.ReadBoolean(array, 0 + offset + 1315);

            return result;
        }

        /// <summary>
        /// Writes into a caller-supplied array starting at offset, so the caller must provide at
        /// least GetArraySize() bytes from there. A null record writes only the flag byte and
        /// leaves the rest of its slot untouched.
        /// </summary>
        public static void ToArray(NewMissionDTO obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                Serializator.WriteString(array, obj.MissionTypeId, 0 + offset + 1, 50);
                Serializator.WriteLongObject(array, obj.AccountId, 0 + offset + 103);
                if (obj.BotsToPlay == null) { array[offset + 112] = 1; }
                else {
                    array[offset + 112] = 0;
                    // The count is capped at five to match the break below. For example, seven
                    // bots write count 5 and then only the first five in list order.
                    Serializator.WriteShort(array, (short)Math.Min(obj.BotsToPlay.Count, 5), 0 + offset + 113);
                    int offsetTmpBotsToPlay = 3;
                    int countTmpBotsToPlay = 0;
                    foreach (GlobalBotInfo tmpBotsToPlay in obj.BotsToPlay) {
                        GlobalBotInfoTransformer.ToArray(tmpBotsToPlay, array, 0 + offset + 112 + offsetTmpBotsToPlay);
                        offsetTmpBotsToPlay += GlobalBotInfoTransformer.GetArraySize();
                        countTmpBotsToPlay += 1;
                        // Stopping after the fifth element keeps the writes inside the bot
                        // section, which ends at +675.
                        if (countTmpBotsToPlay == 5) { break; }
                    }
                }
                if (obj.Impacts == null) { array[offset + 675] = 1; }
                else {
                    array[offset + 675] = 0;
                    Serializator.WriteShort(array, (short)Math.Min(obj.Impacts.Count, 5), 0 + offset + 676);
                    int offsetTmpImpacts = 3;
                    int countTmpImpacts = 0;
                    foreach (ImpactInfoDTO tmpImpacts in obj.Impacts) {
                        ImpactInfoDTOTransformer.ToArray(tmpImpacts, array, 0 + offset + 675 + offsetTmpImpacts);
                        offsetTmpImpacts += ImpactInfoDTOTransformer.GetArraySize();
                        countTmpImpacts += 1;
                        if (countTmpImpacts == 5) { break; }
                    }
                }
                Serializator.WriteString(array, obj.MapIdHint, 0 + offset + 1213, 50);
                Serializator.WriteBoolean(array, obj.AutoMode, 0 + offset + 1315);
            }
        }

        /// <summary>
        /// Fills a block from ArraysPool at offset zero. Bytes this write skips, such as unused
        /// list slots or the bodies of null sections, are not cleared here.
        /// </summary>
        public static byte[] ToArray(NewMissionDTO obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// This value must agree with the offsets above: the last field starts at +1315 and takes
        /// one byte.
        /// </summary>
        public static int GetArraySize() {
            return 1316;
        }
    }
}
