/*
 * Holds a battle's mode, bots and impacts and converts them to and from a fixed 1105-byte block.
 * After the record's null flag, the mode takes a three-byte nullable short slot. Two list sections
 * follow, each with its own flag, a two-byte count and five fixed-size element slots filled by the
 * bot and impact transformers. ToArray caps both lists at five elements, and ToObject loops over
 * the stored counts at the same offsets.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using System;

namespace Net.Galreto.Warbots.Model {
    public class PvPState {
        /// <summary>
        /// The mode travels as a nullable short and is cast back to the enum on read.
        /// </summary>
        public PvPBattleMode? Mode;
        public List<GlobalBotInfo> Bots;
        public List<ImpactInfoDTO> Impacts;
    }


    public class PvPStateTransformer {
        private static readonly ObjectPool<PvPState> ObjectsPool = new ObjectPool<PvPState>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(PvPStateTransformer.GetArraySize(), 2);


        public static PvPState ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        public static PvPState ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            PvPState result = ObjectsPool.Get();

            // The mode slot covers +1 to +3, and the bot section flag sits directly after it at
            // +4.
            result.Mode = (PvPBattleMode?)Deserializator.ReadShortObject(array, 0 + offset + 1);
            if (array[offset + 4] == 1) { result.Bots = null; }
            else {
                result.Bots = new List<GlobalBotInfo>();
                // The count is used as stored, and ToArray never stores more than five.
                int usedLengthBots = Deserializator.ReadShort(array, 0 + offset + 5);
                int offsetTmpBots = 3;
                for (int i = 0; i < usedLengthBots; i++) {
                    // Bot i is at offset + 7 + i * GlobalBotInfoTransformer.GetArraySize(),
                    // because the 3 skips the section flag and the count.
                    GlobalBotInfo tmpBots = GlobalBotInfoTransformer.ToObject(array, 0 + offset + 4 + offsetTmpBots);
                    result.Bots.Add(tmpBots);
                    offsetTmpBots += GlobalBotInfoTransformer.GetArraySize();
                }
            }
            // The impact section has its flag at +567, its count at +568, and elements from +570
            // to the block end.
            if (array[offset + 567] == 1) { result.Impacts = null; }
            else {
                result.Impacts = new List<ImpactInfoDTO>();
                int usedLengthImpacts = Deserializator.ReadShort(array, 0 + offset + 568);
                int offsetTmpImpacts = 3;
                for (int i = 0; i < usedLengthImpacts; i++) {
                    ImpactInfoDTO tmpImpacts = ImpactInfoDTOTransformer.ToObject(array, 0 + offset + 567 + offsetTmpImpacts);
                    result.Impacts.Add(tmpImpacts);
                    offsetTmpImpacts += ImpactInfoDTOTransformer.GetArraySize();
                }
            }

            return result;
        }

        /// <summary>
        /// A null record writes only the flag byte; the caller must provide GetArraySize() bytes
        /// from offset.
        /// </summary>
        public static void ToArray(PvPState obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                Serializator.WriteShortObject(array, (short?)obj.Mode, 0 + offset + 1);
                if (obj.Bots == null) { array[offset + 4] = 1; }
                else {
                    array[offset + 4] = 0;
                    // The count is capped at five to match the break. For example, eight bots
                    // write count 5 and then the first five in list order.
                    Serializator.WriteShort(array, (short)Math.Min(obj.Bots.Count, 5), 0 + offset + 5);
                    int offsetTmpBots = 3;
                    int countTmpBots = 0;
                    foreach (GlobalBotInfo tmpBots in obj.Bots) {
                        GlobalBotInfoTransformer.ToArray(tmpBots, array, 0 + offset + 4 + offsetTmpBots);
                        offsetTmpBots += GlobalBotInfoTransformer.GetArraySize();
                        countTmpBots += 1;
                        if (countTmpBots == 5) { break; }
                    }
                }
                if (obj.Impacts == null) { array[offset + 567] = 1; }
                else {
                    array[offset + 567] = 0;
                    Serializator.WriteShort(array, (short)Math.Min(obj.Impacts.Count, 5), 0 + offset + 568);
                    int offsetTmpImpacts = 3;
                    int countTmpImpacts = 0;
                    foreach (ImpactInfoDTO tmpImpacts in obj.Impacts) {
                        ImpactInfoDTOTransformer.ToArray(tmpImpacts, array, 0 + offset + 567 + offsetTmpImpacts);
                        offsetTmpImpacts += ImpactInfoDTOTransformer.GetArraySize();
                        countTmpImpacts += 1;
                        if (countTmpImpacts == 5) { break; }
                    }
                }
            }
        }

        /// <summary>
        /// Unused element slots and the bodies of null sections are not cleared here.
        /// </summary>
        public static byte[] ToArray(PvPState obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// The mode takes bytes 0 to 3, the bots end at 567, and the impacts end at 1105.
        /// </summary>
        public static int GetArraySize() {
            return 1105;
        }
    }
}
