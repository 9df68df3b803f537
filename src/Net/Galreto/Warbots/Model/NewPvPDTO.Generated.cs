/*
 * Defines the new-PvP request shape and converts it to and from a fixed 1135-byte block. The block
 * starts with a null flag, followed by three list sections. Each section has its own null flag, a
 * two-byte count and fixed-size element slots: up to ten modes, five bots and five impacts.
 * ToArray caps every list at its limit, and ToObject loops over the stored count at the same
 * constant offsets. Bot and impact elements are encoded by their own transformers.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;
using System;

namespace Net.Galreto.Warbots.Model {
    public class NewPvPDTO {
        /// <summary>
        /// Because this is a set, duplicate modes collapse. When more than ten are present, which
        /// ten get written follows the set's enumeration order.
        /// </summary>
        public HashSet<PvPBattleMode?> Modes;
        public List<GlobalBotInfo> BotsToPlay;
        public List<ImpactInfoDTO> Impacts;
    }


    public class NewPvPDTOTransformer {
        private static readonly ObjectPool<NewPvPDTO> ObjectsPool = new ObjectPool<NewPvPDTO>(2);
        private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(NewPvPDTOTransformer.GetArraySize(), 2);


        public static NewPvPDTO ToObject(byte[] array) {
            return ToObject(array, 0);
        }

        /// <summary>
        /// On a non-null record all three fields are assigned, so the returned instance carries
        /// only values read from this block.
        /// </summary>
        public static NewPvPDTO ToObject(byte[] array, int offset) {
            if (array[offset] == 1) {
                return null;
            }
            NewPvPDTO result = ObjectsPool.Get();

            // The mode section has its flag at +1 and count at +2, followed by ten three-byte
            // entries from +4 that end at +34.
            if (array[offset + 1] == 1) { result.Modes = null; }
            else {
                result.Modes = new HashSet<PvPBattleMode?>();
                // The count is used as stored; blocks written by ToArray hold at most ten entries.
                int usedLengthModes = Deserializator.ReadShort(array, 0 + offset + 2);
                int offsetTmpModes = 3;
                for (int i = 0; i < usedLengthModes; i++) {
                    // Each mode occupies a three-byte nullable short slot, and the cast turns the
                    // short back into the enum.
                    PvPBattleMode? tmpModes = (PvPBattleMode?)Deserializator.ReadShortObject(array, 0 + offset + 1 + offsetTmpModes);
                    result.Modes.Add(tmpModes);
                    offsetTmpModes += 3;
                }
            }
            // The bot section has its flag at +34, its count at +35, and elements from +37 up to
            // +597.
            if (array[offset + 34] == 1) { result.BotsToPlay = null; }
            else {
                result.BotsToPlay = new List<GlobalBotInfo>();
                int usedLengthBotsToPlay = Deserializator.ReadShort(array, 0 + offset + 35);
                int offsetTmpBotsToPlay = 3;
                for (int i = 0; i < usedLengthBotsToPlay; i++) {
                    GlobalBotInfo tmpBotsToPlay = GlobalBotInfoTransformer.ToObject(array, 0 + offset + 34 + offsetTmpBotsToPlay);
                    result.BotsToPlay.Add(tmpBotsToPlay);
                    offsetTmpBotsToPlay += GlobalBotInfoTransformer.GetArraySize();
                }
            }
            // The impact section has its flag at +597, its count at +598, and elements from +600
            // up to the block end at 1135.
            if (array[offset + 597] == 1) { result.Impacts = null; }
            else {
                result.Impacts = new List<ImpactInfoDTO>();
                int usedLengthImpacts = Deserializator.ReadShort(array, 0 + offset + 598);
                int offsetTmpImpacts = 3;
                for (int i = 0; i < usedLengthImpacts; i++) {
                    ImpactInfoDTO tmpImpacts = ImpactInfoDTOTransformer.ToObject(array, 0 + offset + 597 + offsetTmpImpacts);
                    result.Impacts.Add(tmpImpacts);
                    offsetTmpImpacts += ImpactInfoDTOTransformer.GetArraySize();
                }
            }

            return result;
        }

        /// <summary>
        /// A null record writes only the flag byte, and a null list writes only its section flag.
        /// The caller must provide GetArraySize() bytes from offset.
        /// </summary>
        public static void ToArray(NewPvPDTO obj, byte[] array, int offset) {
            if (obj == null) {
                array[offset] = 1;
            }
            else {
                array[offset] = 0;
                if (obj.Modes == null) { array[offset + 1] = 1; }
                else {
                    array[offset + 1] = 0;
                    // The count is capped at ten to match the break below. For example, a set of
                    // 12 modes writes count 10 and then ten entries.
                    Serializator.WriteShort(array, (short)Math.Min(obj.Modes.Count, 10), 0 + offset + 2);
                    int offsetTmpModes = 3;
                    int countTmpModes = 0;
                    foreach (PvPBattleMode? tmpModes in obj.Modes) {
                        // The expression offset + 1 + offsetTmpModes places entry i at offset + 4
                        // + 3 * i, directly after the count.
                        Serializator.WriteShortObject(array, (short?)tmpModes, 0 + offset + 1 + offsetTmpModes);
                        offsetTmpModes += 3;
                        countTmpModes += 1;
                        if (countTmpModes == 10) { break; }
                    }
                }
                if (obj.BotsToPlay == null) { array[offset + 34] = 1; }
                else {
                    array[offset + 34] = 0;
                    // Bots are capped at five; for example, eight bots store count 5 and the first
                    // five in list order.
                    Serializator.WriteShort(array, (short)Math.Min(obj.BotsToPlay.Count, 5), 0 + offset + 35);
                    int offsetTmpBotsToPlay = 3;
                    int countTmpBotsToPlay = 0;
                    foreach (GlobalBotInfo tmpBotsToPlay in obj.BotsToPlay) {
                        GlobalBotInfoTransformer.ToArray(tmpBotsToPlay, array, 0 + offset + 34 + offsetTmpBotsToPlay);
                        offsetTmpBotsToPlay += GlobalBotInfoTransformer.GetArraySize();
                        countTmpBotsToPlay += 1;
                        if (countTmpBotsToPlay == 5) { break; }
                    }
                }
                if (obj.Impacts == null) { array[offset + 597] = 1; }
                else {
                    array[offset + 597] = 0;
                    Serializator.WriteShort(array, (short)Math.Min(obj.Impacts.Count, 5), 0 + offset + 598);
                    int offsetTmpImpacts = 3;
                    int countTmpImpacts = 0;
                    foreach (ImpactInfoDTO tmpImpacts in obj.Impacts) {
                        ImpactInfoDTOTransformer.ToArray(tmpImpacts, array, 0 + offset + 597 + offsetTmpImpacts);
                        offsetTmpImpacts += ImpactInfoDTOTransformer.GetArraySize();
                        countTmpImpacts += 1;
                        if (countTmpImpacts == 5) { break; }
                    }
                }
            }
        }

        /// <summary>
        /// Bytes that are not written, such as unused element slots, are not cleared here.
        /// </summary>
        public static byte[] ToArray(NewPvPDTO obj) {
            var result = ArraysPool.Get();
            ToArray(obj, result, 0);
            return result;
        }

        /// <summary>
        /// The sections add up as follows: modes end at 4 + 10 * 3 = 34, bots end at 597, and
        /// impacts end at 1135.
        /// </summary>
        public static int GetArraySize() {
            return 1135;
        }
    }
}
