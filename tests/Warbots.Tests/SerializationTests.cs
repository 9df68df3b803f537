/*
 * These xUnit tests check that the binary DTO transformers and the Serializator/Deserializator
 * pair give back what they were given. Fill uses reflection to give every public field a distinct
 * value, and Dump turns any object into JSON so that two objects can be compared field by field.
 * RoundTrip first encodes a different record into the same buffer and reads at offset 5, so
 * leftover bytes or a wrong offset show up. DiffRecords builds raw diff byte streams by hand for
 * the list decoders. The last test feeds each Serializator write method and its matching reader
 * through one theory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Net.Galreto.Warbots.Mission;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;
using Xunit;
using Path = Net.Galreto.Warbots.Model.Path;

namespace Warbots.Tests
{
    public class SerializationTests
    {
        /// <summary>
        /// IncludeFields is needed because the DTOs expose public fields, not properties. Named
        /// float literals let NaN or Infinity be serialized instead of throwing.
        /// </summary>
        private static readonly JsonSerializerOptions DumpOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        // All public fields, nested objects and lists included, so two dumps are equal when
        // every value is.
        private static string Dump(object value)
        {
            // A null value is serialized as object and dumps as null.
            return JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), DumpOptions);
        }

        // Gives every public field of the object (and of nested objects) its own non-default
        // value; lists are left to the test.
        private static T Fill<T>(T obj, int seed) where T : class
        {
            foreach (var field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Seed goes up before each field, so every field gets its own number. With seed 1,
                // the first field is built from 2.
                seed++;
                // Nullable fields are unwrapped, so an int? field gets an int value and never
                // stays null.
                var type = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
                object value;
                // Non-ASCII characters at both ends make the string encoding handle characters
                // that take more than one byte.
                if (type == typeof(string)) value = "Ж" + seed + "\uFEFE";
                else if (type == typeof(bool)) value = seed % 2 == 0;
                else if (type == typeof(byte)) value = (byte)(200 + seed % 50);
                else if (type == typeof(short)) value = (short)(-300 - seed);
                else if (type == typeof(int)) value = -70000 * seed;
                else if (type == typeof(long)) value = -5000000000L * seed;
                else if (type == typeof(float)) value = -1.5f * seed;
                else if (type.IsEnum)
                {
                    var values = Enum.GetValues(type);
                    // The seed modulo the number of enum values picks one of its members.
                    value = values.GetValue(seed % values.Length);
                }
                else if (type.IsClass && !type.IsGenericType) value = Fill(Activator.CreateInstance(type), seed * 100);
                else continue;
                field.SetValue(obj, value);
            }
            return obj;
        }

        // Encodes into a buffer that already holds another record, so nothing depends on zeroed
        // bytes, then decodes.
        private static T RoundTrip<T>(T value, Action<T, byte[], int> toArray, Func<byte[], int, T> toObject, int size, T previous)
        {
            // There are five spare bytes in front, so the code must honour the offset rather than
            // write from 0.
            var buffer = new byte[size + 5];
            // The previous record is written first. Any byte the tested value fails to overwrite
            // leaks into the decode and breaks the comparison.
            toArray(previous, buffer, 5);
            toArray(value, buffer, 5);
            return toObject(buffer, 5);
        }

        [Fact]
        public void FlatDtoRoundTrips()
        {
            var account = Fill(new WarbotAccountDTO(), 1);
            // These are the overloads without an offset or a preallocated buffer.
            var decoded = WarbotAccountDTOTransformer.ToObject(WarbotAccountDTOTransformer.ToArray(account));
            // The decoded object must be a new instance, not the input handed back.
            Assert.NotSame(account, decoded);
            Assert.Equal(Dump(account), Dump(decoded));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NullableFieldsAndStringsRoundTrip(bool nulls)
        {
            var mission = Fill(new CurrentMissionDTO(), 2);
            var other = Fill(new CurrentMissionDTO(), 40);
            if (nulls)
            {
                mission.ServerHost = null;
                mission.MissionId = null;
                // An empty string has to stay distinct from null after the round trip.
                mission.MissionTypeId = "";
                mission.MissionTypeKind = null;
            }
            var decoded = RoundTrip(mission, CurrentMissionDTOTransformer.ToArray, CurrentMissionDTOTransformer.ToObject,
                CurrentMissionDTOTransformer.GetArraySize(), other);
            Assert.Equal(Dump(mission), Dump(decoded));
            // A null record written over an earlier filled one must decode as null again.
            Assert.Null(RoundTrip(null, CurrentMissionDTOTransformer.ToArray, CurrentMissionDTOTransformer.ToObject,
                CurrentMissionDTOTransformer.GetArraySize(), other));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NestedDtoRoundTrips(bool nulls)
        {
            var module = Fill(new BodyModuleDTO(), 3);
            // This guards the null case. If Fill left the nested object null, setting it to null
            // would test nothing.
            Assert.NotNull(module.AttackResistence);
            if (nulls)
            {
                module.Id = null;
                module.AttackResistence = null;
                module.ProduceCost = null;
                module.BodyRotateSpeed = null;
                module.Tier = null;
            }
            var decoded = RoundTrip(module, BodyModuleDTOTransformer.ToArray, BodyModuleDTOTransformer.ToObject,
                BodyModuleDTOTransformer.GetArraySize(), Fill(new BodyModuleDTO(), 50));
            Assert.Equal(Dump(module), Dump(decoded));
        }

        [Fact]
        public void ResearchSummaryKeepsItsTiersWhenTheFirstIsNull()
        {
            // There are six tier slots, and only the second is filled. The slots before and after
            // it are null.
            var summary = new TotalResearchInfoDTO { TiersInfo = new[] { null, Fill(new TierResearchInfoDTO(), 1), null, null, null, null } };
            var decoded = RoundTrip(summary, TotalResearchInfoDTOTransformer.ToArray, TotalResearchInfoDTOTransformer.ToObject,
                TotalResearchInfoDTOTransformer.GetArraySize(), new TotalResearchInfoDTO { TiersInfo = new TierResearchInfoDTO[0] });
            Assert.Equal(Dump(summary), Dump(decoded));
        }

        [Fact]
        public void ListDecoderKeepsDistinctValues()
        {
            // Each step has different X and Y values (X = i, Y = -10i).
            var path = new Path { Steps = Enumerable.Range(1, 5).Select(i => new FloatCoord { X = i, Y = -10f * i }).ToList() };
            var decoded = PathTransformer.ToObject(PathTransformer.ToArray(path));
            Assert.Equal(Dump(path), Dump(decoded));
            // A count of five fails if the decoder fills the list with one repeated object.
            Assert.Equal(5, decoded.Steps.Distinct().Count());

            // An empty list must stay empty, and a missing list must come back null rather than
            // empty.
            var empty = PathTransformer.ToObject(PathTransformer.ToArray(new Path { Steps = new List<FloatCoord>() }));
            Assert.Empty(empty.Steps);
            Assert.Null(PathTransformer.ToObject(PathTransformer.ToArray(new Path())).Steps);
        }

        [Fact]
        public void DecodedObjectsStayValidAfterLaterDecodes()
        {
            // Seeds 0, 20, …, 80 make each mission different. All of them are decoded before any
            // is compared, so a later decode that overwrote an earlier result would show.
            var kept = Enumerable.Range(0, 5).Select(i => Fill(new CurrentMissionDTO(), i * 20)).ToList();
            var decoded = kept.Select(m => CurrentMissionDTOTransformer.ToObject(CurrentMissionDTOTransformer.ToArray(m))).ToList();
            Assert.Equal(kept.Select(Dump), decoded.Select(Dump));
        }

        // Diff records: count (short), then id byte, key byte and a 4-byte value each.
        private static byte[] DiffRecords(params (byte Id, byte Key, Action<byte[], int> Write)[] records)
        {
            // The layout is a 2-byte count plus 6 bytes per record, so four records take 26 bytes.
            var data = new byte[2 + records.Length * 6];
            Serializator.WriteShort(data, (short)records.Length, 0);
            for (int i = 0; i < records.Length; i++)
            {
                data[2 + i * 6] = records[i].Id;
                data[3 + i * 6] = records[i].Key;
                // The value starts after the id and key bytes.
                records[i].Write(data, 4 + i * 6);
            }
            return data;
        }

        [Fact]
        public void DiffListDecodersKeepOneDistinctObjectPerId()
        {
            // Id 7 appears twice. The decoder is expected to merge both updates into one object
            // and to keep ids in order of first appearance, giving 7, 8, 9.
            var data = DiffRecords(
                (7, 1, (b, o) => Serializator.WriteFloat(b, 1.5f, o)),
                (8, 5, (b, o) => Serializator.WriteInteger(b, 80, o)),
                (9, 16, (b, o) => Serializator.WriteInteger(b, 90, o)),
                (7, 5, (b, o) => Serializator.WriteInteger(b, 70, o)));
            var diffs = CharacterDiffPropertyListTransformer.ToObject(data);
            Assert.Equal(new byte[] { 7, 8, 9 }, diffs.Select(d => d.Id));
            Assert.Equal(3, diffs.Distinct().Count());
            // As asserted, key 1 sets X and key 5 sets Health. Each sets its dirty flag, and
            // untouched flags stay false.
            Assert.Equal((1.5f, 70, true, false), (diffs[0].X, diffs[0].Health, diffs[0].DirtyX, diffs[0].DirtyShield));
            Assert.Equal((80, false, false), (diffs[1].Health, diffs[1].DirtyX, diffs[1].DirtyShield));
            // Key 16 sets Shield and its dirty flag, and leaves DirtyHealth false.
            Assert.Equal((90, true, false), (diffs[2].Shield, diffs[2].DirtyShield, diffs[2].DirtyHealth));

            // The same merging is checked here with enum keys. Id 1 receives both Health and
            // RateFire.
            var aborigines = AborigineDiffPropertyListTransformer.ToObject(DiffRecords(
                (1, (byte)ToBinaryKeyAttributes.Health, (b, o) => Serializator.WriteInteger(b, 11, o)),
                (2, (byte)ToBinaryKeyAttributes.LifePhase, (b, o) => Serializator.WriteInteger(b, (int)AborigineLifePhase.АГОНИЯ, o)),
                (3, (byte)ToBinaryKeyAttributes.TargetId, (b, o) => Serializator.WriteInteger(b, 42, o)),
                (1, (byte)ToBinaryKeyAttributes.RateFire, (b, o) => Serializator.WriteFloat(b, 0.25f, o))));
            Assert.Equal(3, aborigines.Distinct().Count());
            Assert.Equal((11, 0.25f, false), (aborigines[0].Health, aborigines[0].RateFire, aborigines[0].DirtyLifePhase));
            Assert.Equal((AborigineLifePhase.АГОНИЯ, false), (aborigines[1].LifePhase, aborigines[1].DirtyHealth));
            Assert.Equal(((byte)42, true), (aborigines[2].TargetId, aborigines[2].DirtyTargetId));
        }

        private static object[] Pair<T>(T value, Action<byte[], T, int> write, Func<byte[], int, T> read)
        {
            // The typed writer and reader are wrapped in untyped delegates, so every MemberData
            // row has one signature. The value is boxed for Assert.Equal.
            return new object[] { value, (Action<byte[], int>)((b, o) => write(b, value, o)), (Func<byte[], int, object>)((b, o) => read(b, o)) };
        }

        // Values whose bytes would show a wrong byte order, sign or null marker.
        public static IEnumerable<object[]> ValuePairs()
        {
            // Each distinct byte exposes a byte-order error. MinValue tests the sign, and null
            // cases test the null marker of the nullable writers.
            yield return Pair(0x01020304, Serializator.WriteInteger, Deserializator.ReadInteger);
            yield return Pair<int?>(int.MinValue, Serializator.WriteIntegerObject, Deserializator.ReadIntegerObject);
            yield return Pair(0x0102030405060708L, Serializator.WriteLong, Deserializator.ReadLong);
            yield return Pair<long?>(long.MinValue, Serializator.WriteLongObject, Deserializator.ReadLongObject);
            yield return Pair((short)-0x0102, Serializator.WriteShort, Deserializator.ReadShort);
            yield return Pair<short?>(null, Serializator.WriteShortObject, Deserializator.ReadShortObject);
            yield return Pair(-2.75f, Serializator.WriteFloat, Deserializator.ReadFloat);
            yield return Pair<float?>(null, Serializator.WriteFloatObject, Deserializator.ReadFloatObject);
            yield return Pair((byte)254, Serializator.WriteByte, Deserializator.ReadByte);
            yield return Pair(true, Serializator.WriteBoolean, Deserializator.ReadBoolean);
            // The last argument, 50, is passed to WriteString with the string.
            yield return Pair<string>(null, (b, s, o) => Serializator.WriteString(b, s, o, 50), Deserializator.ReadString);
            yield return Pair("Привет, мир\uFEFE", (b, s, o) => Serializator.WriteString(b, s, o, 50), Deserializator.ReadString);
            yield return Pair<DateTime?>(null, Serializator.WriteDate, Deserializator.ReadDate);
            // This date carries a millisecond part, so losing milliseconds would show.
            yield return Pair<DateTime?>(new DateTime(1969, 12, 31, 23, 59, 59, 999), Serializator.WriteDate, Deserializator.ReadDate);
        }

        [Theory]
        [MemberData(nameof(ValuePairs))]
        public void DeserializatorReadsWhatSerializatorWrote(object value, Action<byte[], int> write, Func<byte[], int, object> read)
        {
            // The buffer is filled with 0xAA, so a reader cannot pass by relying on zeroed bytes.
            // Offset 3 checks that the offset is used.
            var buffer = Enumerable.Repeat((byte)0xAA, 120).ToArray();
            write(buffer, 3);
            Assert.Equal(value, read(buffer, 3));
        }
    }
}
