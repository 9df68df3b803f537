/*
 * Pairs small data classes with static transformers that pack each object into a fixed-size byte
 * layout and rebuild it. Every field sits at a hard-coded offset, so every size is fixed. Each
 * layout starts with a flag byte at the given offset, where 1 means the whole object is null.
 * Nested objects are written by calling the nested type's transformer at a sub-offset, so each
 * GetArraySize must equal the sum of its parts. Lists and sets are stored as a null flag, a short
 * count and a fixed number of fixed-width element slots. ToObject takes instances from a static
 * ObjectPool, and ToArray(obj) takes buffers from a static ByteArrayPool sized by GetArraySize.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class ResourcePointObject
	{
		public FloatCoord Position;
		/// <summary>
		/// Nullable so that an absent type is written as null into the 3-byte short slot and read
		/// back as null.
		/// </summary>
		public ResourceType? Type;
		public int Capacity;
		public byte LocalId;
	}
	
	/// <summary>
	/// Layout, 18 bytes: null flag at 0, Position at 1–9, Type at 10–12, Capacity at 13–16, LocalId
	/// at 17.
	/// </summary>
	public class ResourcePointObjectTransformer
	{
		/// <summary>
		/// ArraysPool calls GetArraySize during static initialization; that method only returns a
		/// constant, so the order of the two initializers does not matter.
		/// </summary>
		private static readonly ObjectPool<ResourcePointObject> ObjectsPool = new ObjectPool<ResourcePointObject>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		/// <summary>
		/// Reads a layout that begins at index 0 of the array.
		/// </summary>
		public static ResourcePointObject ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static ResourcePointObject ToObject(byte[] array, int offset)
		{
			// A flag of 1 marks a null object, and none of the field bytes after it are read; any
			// other value is treated as present.
			if (array[offset] == 1) return null;
			
			ResourcePointObject obj = ObjectsPool.Get();
			// FloatCoord takes 9 bytes here, since the next field starts at offset + 10.
			obj.Position = FloatCoordTransformer.ToObject(array, offset + 1);
			// A null result leaves Type null instead of being cast to the enum.
			short? TypeValue = Deserializator.ReadShortObject(array, offset + 10);
			if (TypeValue == null) obj.Type = null; else obj.Type = (ResourceType)TypeValue;
			obj.Capacity = Deserializator.ReadInteger(array, offset + 13);
			obj.LocalId = Deserializator.ReadByte(array, offset + 17);
			
			return obj;
		}
		
		/// <summary>
		/// The array must hold at least offset + 18 bytes; for a null obj only the flag byte is
		/// written and the other 17 bytes are left as they were.
		/// </summary>
		public static void ToArray(ResourcePointObject obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			FloatCoordTransformer.ToArray(obj.Position, array, offset + 1);
			short? TypeValue = null;
			if (obj.Type != null) TypeValue = (short)obj.Type;
			Serializator.WriteShortObject(array, TypeValue, offset + 10);
			Serializator.WriteInteger(array, obj.Capacity, offset + 13);
			Serializator.WriteByte(array, obj.LocalId, offset + 17);
		}
		
		/// <summary>
		/// Returns a GetArraySize()-byte buffer from ArraysPool with the layout written from index
		/// 0.
		/// </summary>
		public static byte[] ToArray(ResourcePointObject obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		/// <summary>
		/// Must equal the last field's offset plus its width: LocalId at 17 plus 1 byte gives 18.
		/// </summary>
		public static int GetArraySize()
		{
			return 18;
		}
	}
	public class Road
	{
		public short Type;
		public List<Point> Points;
	}
	
	/// <summary>
	/// Layout, 42 bytes: null flag at 0, Type short at 1–2, Points null flag at 3, count short at
	/// 4–5, then four 9-byte Point slots at 6, 15, 24 and 33.
	/// </summary>
	public class RoadTransformer
	{
		private static readonly ObjectPool<Road> ObjectsPool = new ObjectPool<Road>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static Road ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static Road ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			Road obj = ObjectsPool.Get();
			obj.Type = Deserializator.ReadShort(array, offset + 1);
			// Byte 3 is a separate flag for the list itself, so a null Points is told apart from
			// an empty list, whose count is 0.
			if (array[offset + 3] == 1)
			{
				obj.Points = null;
			} else {
				// A new list is created here instead of reusing one left on the pooled object.
				obj.Points = new List<Point>();
				int Points_ResidualCount = (int)Deserializator.ReadShort(array, offset + 4);
				// ToArray stores the full Count, so the stored count can exceed the four slots; it
				// is clamped, so a stored 6 reads back four points.
				if (Points_ResidualCount > 4) Points_ResidualCount = 4;
				// Points_Offset starts at 3 and is added to offset + 3, so the first slot is at
				// offset + 6, right after the count.
				int Points_Offset = 3;
				for (int Points_i = 0; Points_i < Points_ResidualCount; Points_i++)
				{
					Point Points_value = PointTransformer.ToObject(array, offset + 3 + Points_Offset);
					obj.Points.Add(Points_value);
					Points_Offset += 9;
				}
			}
			
			return obj;
		}
		
		public static void ToArray(Road obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			Serializator.WriteShort(array, obj.Type, offset + 1);
			if (obj.Points == null)
			{
				array[offset + 3] = 1;
			} else {
				array[offset + 3] = 0;
				// Stores the list's full Count even though only the first four elements get slots
				// below.
				Serializator.WriteShort(array, (short)obj.Points.Count, offset + 4);
				int Points_Offset = 3;
				int Points_i = 0;
				// Walks the list in order and stops after the fourth element, so elements from
				// index 4 on are not written.
				foreach (Point Points_value in obj.Points)
				{
					PointTransformer.ToArray(Points_value, array, offset + 3 + Points_Offset);
					Points_Offset += 9;
					Points_i++;
					if (Points_i == 4) break;
				}
			}
		}
		
		public static byte[] ToArray(Road obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		/// <summary>
		/// 6 header bytes plus four 9-byte Point slots: 6 + 36 = 42.
		/// </summary>
		public static int GetArraySize()
		{
			return 42;
		}
	}
	/// <summary>
	/// Сканер.
	/// </summary>
	public class ScannerModuleDTO
	{
		/// <summary>
		/// Идентификатор (ModuleRef).
		/// </summary>
		public string Id;
		/// <summary>
		/// Множество точек жизни внутреннего модуля при инициализации.
		/// </summary>
		public int InitHitPoints;
		/// <summary>
		/// Вес внутреннего модуля.
		/// </summary>
		public int Weight;
		/// <summary>
		/// Стойкости к видам атак внутреннего модуля.
		/// </summary>
		public AttackResistence AttackResistence;
		/// <summary>
		/// Стоимость построения внутреннего модуля.
		/// </summary>
		public ProduceCost ProduceCost;
		/// <summary>
		/// Дальность обзора.
		/// </summary>
		public int ViewRange;
		/// <summary>
		/// Тир сканнера.
		/// </summary>
		public TierEnum? Tier;
	}
	
	/// <summary>
	/// Layout, 168 bytes: flag at 0, Id 1–102, InitHitPoints 103, Weight 107, AttackResistence
	/// 111–143, ProduceCost 144–160, ViewRange 161, Tier 165–167. Every string slot in this file is
	/// limit × 2 + 2 bytes wide, e.g. 50 → 102.
	/// </summary>
	public class ScannerModuleDTOTransformer
	{
		private static readonly ObjectPool<ScannerModuleDTO> ObjectsPool = new ObjectPool<ScannerModuleDTO>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static ScannerModuleDTO ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static ScannerModuleDTO ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			ScannerModuleDTO obj = ObjectsPool.Get();
			// ReadString takes no length; the slot width is fixed only by where the next field
			// starts, so the limit passed to WriteString and these offsets must change together.
			obj.Id = Deserializator.ReadString(array, offset + 1);
			obj.InitHitPoints = Deserializator.ReadInteger(array, offset + 103);
			obj.Weight = Deserializator.ReadInteger(array, offset + 107);
			// AttackResistence takes 33 bytes and ProduceCost 17, judging by where the next fields
			// begin.
			obj.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 111);
			obj.ProduceCost = ProduceCostTransformer.ToObject(array, offset + 144);
			obj.ViewRange = Deserializator.ReadInteger(array, offset + 161);
			short? TierValue = Deserializator.ReadShortObject(array, offset + 165);
			if (TierValue == null) obj.Tier = null; else obj.Tier = (TierEnum)TierValue;
			
			return obj;
		}
		
		public static void ToArray(ScannerModuleDTO obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			Serializator.WriteString(array, obj.Id, offset + 1, 50);
			Serializator.WriteInteger(array, obj.InitHitPoints, offset + 103);
			Serializator.WriteInteger(array, obj.Weight, offset + 107);
			AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 111);
			ProduceCostTransformer.ToArray(obj.ProduceCost, array, offset + 144);
			Serializator.WriteInteger(array, obj.ViewRange, offset + 161);
			short? TierValue = null;
			if (obj.Tier != null) TierValue = (short)obj.Tier;
			Serializator.WriteShortObject(array, TierValue, offset + 165);
		}
		
		public static byte[] ToArray(ScannerModuleDTO obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		/// <summary>
		/// Tier at 165 plus its 3 bytes gives 168.
		/// </summary>
		public static int GetArraySize()
		{
			return 168;
		}
	}
	/// <summary>
	/// Сканер.
	/// </summary>
	public class ScannerModuleInstance
	{
		/// <summary>
		/// Глобальный идентификатор (в рамках боевого сервера).
		/// </summary>
		public string Id;
		/// <summary>
		/// Идентификатор (ModuleRef) реализованный этим модулем.
		/// </summary>
		public string ModuleId;
		/// <summary>
		/// Вес внутреннего модуля.
		/// </summary>
		public int Weight;
		/// <summary>
		/// Дальность обзора.
		/// </summary>
		public int ViewRange;
		/// <summary>
		/// Тир сканнера.
		/// </summary>
		public TierEnum? Tier;
		/// <summary>
		/// Стойкости к видам атак внутреннего модуля.
		/// </summary>
		public AttackResistence AttackResistence;
		/// <summary>
		/// Множество точек жизни внутреннего модуля.
		/// </summary>
		public int HealthPoints;
	}
	
	/// <summary>
	/// Layout, 353 bytes: flag at 0, Id 1–202 (limit 100), ModuleId 203–304 (limit 50), Weight 305,
	/// ViewRange 309, Tier 313–315, AttackResistence 316–348, HealthPoints 349–352. The wire order
	/// differs from the declaration order, because Tier comes before AttackResistence, so the
	/// offsets and not the declarations define the format.
	/// </summary>
	public class ScannerModuleInstanceTransformer
	{
		private static readonly ObjectPool<ScannerModuleInstance> ObjectsPool = new ObjectPool<ScannerModuleInstance>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static ScannerModuleInstance ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static ScannerModuleInstance ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			ScannerModuleInstance obj = ObjectsPool.Get();
			obj.Id = Deserializator.ReadString(array, offset + 1);
			obj.ModuleId = Deserializator.ReadString(array, offset + 203);
			obj.Weight = Deserializator.ReadInteger(array, offset + 305);
			obj.ViewRange = Deserializator.ReadInteger(array, offset + 309);
			short? TierValue = Deserializator.ReadShortObject(array, offset + 313);
			if (TierValue == null) obj.Tier = null; else obj.Tier = (TierEnum)TierValue;
			obj.AttackResistence = AttackResistenceTransformer.ToObject(array, offset + 316);
			obj.HealthPoints = Deserializator.ReadInteger(array, offset + 349);
			
			return obj;
		}
		
		public static void ToArray(ScannerModuleInstance obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			// Id's limit of 100 gives a 202-byte slot, twice as wide as ModuleId's.
			Serializator.WriteString(array, obj.Id, offset + 1, 100);
			Serializator.WriteString(array, obj.ModuleId, offset + 203, 50);
			Serializator.WriteInteger(array, obj.Weight, offset + 305);
			Serializator.WriteInteger(array, obj.ViewRange, offset + 309);
			short? TierValue = null;
			if (obj.Tier != null) TierValue = (short)obj.Tier;
			Serializator.WriteShortObject(array, TierValue, offset + 313);
			AttackResistenceTransformer.ToArray(obj.AttackResistence, array, offset + 316);
			Serializator.WriteInteger(array, obj.HealthPoints, offset + 349);
		}
		
		public static byte[] ToArray(ScannerModuleInstance obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		public static int GetArraySize()
		{
			// HealthPoints at 349 plus 4 bytes gives 353.
			return 353;
		}
	}
	public class Setting
	{
		public string Name;
		public string Value;
	}
	
	/// <summary>
	/// Layout, 261 bytes: flag at 0, Name 1–130 and Value 131–260, each a 130-byte slot for a
	/// 64-character limit.
	/// </summary>
	public class SettingTransformer
	{
		private static readonly ObjectPool<Setting> ObjectsPool = new ObjectPool<Setting>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static Setting ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static Setting ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			Setting obj = ObjectsPool.Get();
			obj.Name = Deserializator.ReadString(array, offset + 1);
			obj.Value = Deserializator.ReadString(array, offset + 131);
			
			return obj;
		}
		
		public static void ToArray(Setting obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			Serializator.WriteString(array, obj.Name, offset + 1, 64);
			Serializator.WriteString(array, obj.Value, offset + 131, 64);
		}
		
		public static byte[] ToArray(Setting obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		public static int GetArraySize()
		{
			return 261;
		}
	}
	public class ShieldModuleInstance : WarbotInternalModuleInstance
	{
		/// <summary>
		/// МНожество точек жизни внутреннего модуля.
		/// </summary>
		public int HealthPoints;
		public bool Active;
		/// <summary>
		/// Мощность.
		/// </summary>
		public int Power;
	}
	
	/// <summary>
	/// Layout, 213 bytes: flag at 0, HealthPoints 1–4, Power 5–8, Id 9–110, ModuleId 111–212.
	/// </summary>
	public class ShieldModuleInstanceTransformer
	{
		private static readonly ObjectPool<ShieldModuleInstance> ObjectsPool = new ObjectPool<ShieldModuleInstance>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static ShieldModuleInstance ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static ShieldModuleInstance ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			ShieldModuleInstance obj = ObjectsPool.Get();
			obj.HealthPoints = Deserializator.ReadInteger(array, offset + 1);
			obj.Power = Deserializator.ReadInteger(array, offset + 5);
			// Id and ModuleId are not declared on ShieldModuleInstance, so they are members
			// inherited from WarbotInternalModuleInstance.
			obj.Id = Deserializator.ReadString(array, offset + 9);
			obj.ModuleId = Deserializator.ReadString(array, offset + 111);
			
			return obj;
		}
		
		public static void ToArray(ShieldModuleInstance obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			Serializator.WriteInteger(array, obj.HealthPoints, offset + 1);
			Serializator.WriteInteger(array, obj.Power, offset + 5);
			Serializator.WriteString(array, obj.Id, offset + 9, 50);
			Serializator.WriteString(array, obj.ModuleId, offset + 111, 50);
		}
		
		public static byte[] ToArray(ShieldModuleInstance obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		public static int GetArraySize()
		{
			return 213;
		}
	}
	public class String50
	{
		public string Value;
	}
	
	/// <summary>
	/// Layout, 103 bytes: flag at 0, then a 102-byte slot for up to 50 characters. The single
	/// string travels as a nullable fixed-size object.
	/// </summary>
	public class String50Transformer
	{
		private static readonly ObjectPool<String50> ObjectsPool = new ObjectPool<String50>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static String50 ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static String50 ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			String50 obj = ObjectsPool.Get();
			obj.Value = Deserializator.ReadString(array, offset + 1);
			
			return obj;
		}
		
		public static void ToArray(String50 obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			Serializator.WriteString(array, obj.Value, offset + 1, 50);
		}
		
		public static byte[] ToArray(String50 obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		public static int GetArraySize()
		{
			return 103;
		}
	}
	public class Suild
	{
		public SuildType? Type;
		public byte ParentIndex;
		public float ParentAngle;
		public float Phase;
	}
	
	/// <summary>
	/// Layout, 13 bytes: flag at 0, Type 1–3, ParentIndex 4, ParentAngle 5–8, Phase 9–12. This
	/// width is the element stride that SuildingTransformer uses.
	/// </summary>
	public class SuildTransformer
	{
		private static readonly ObjectPool<Suild> ObjectsPool = new ObjectPool<Suild>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static Suild ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static Suild ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			Suild obj = ObjectsPool.Get();
			short? TypeValue = Deserializator.ReadShortObject(array, offset + 1);
			if (TypeValue == null) obj.Type = null; else obj.Type = (SuildType)TypeValue;
			obj.ParentIndex = Deserializator.ReadByte(array, offset + 4);
			obj.ParentAngle = Deserializator.ReadFloat(array, offset + 5);
			obj.Phase = Deserializator.ReadFloat(array, offset + 9);
			
			return obj;
		}
		
		public static void ToArray(Suild obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			short? TypeValue = null;
			if (obj.Type != null) TypeValue = (short)obj.Type;
			Serializator.WriteShortObject(array, TypeValue, offset + 1);
			Serializator.WriteByte(array, obj.ParentIndex, offset + 4);
			Serializator.WriteFloat(array, obj.ParentAngle, offset + 5);
			Serializator.WriteFloat(array, obj.Phase, offset + 9);
		}
		
		public static byte[] ToArray(Suild obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		public static int GetArraySize()
		{
			return 13;
		}
	}
	public class Suilding
	{
		public List<Suild> Suilds;
		public Point Center;
	}
	
	/// <summary>
	/// Layout, 104 bytes: flag at 0, Suilds null flag at 1, count at 2–3, seven 13-byte Suild slots
	/// at 4–94, Center Point at 95–103.
	/// </summary>
	public class SuildingTransformer
	{
		private static readonly ObjectPool<Suilding> ObjectsPool = new ObjectPool<Suilding>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static Suilding ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static Suilding ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			Suilding obj = ObjectsPool.Get();
			if (array[offset + 1] == 1)
			{
				obj.Suilds = null;
			} else {
				obj.Suilds = new List<Suild>();
				int Suilds_ResidualCount = (int)Deserializator.ReadShort(array, offset + 2);
				// Clamped to the seven slots, since ToArray stores the full Count.
				if (Suilds_ResidualCount > 7) Suilds_ResidualCount = 7;
				// Suilds_Offset starts at 3 and is added to offset + 1, so slot k begins at offset
				// + 4 + 13k; the seventh slot (k = 6) is at offset + 82 and ends at 94.
				int Suilds_Offset = 3;
				for (int Suilds_i = 0; Suilds_i < Suilds_ResidualCount; Suilds_i++)
				{
					Suild Suilds_value = SuildTransformer.ToObject(array, offset + 1 + Suilds_Offset);
					obj.Suilds.Add(Suilds_value);
					Suilds_Offset += 13;
				}
			}
			// Center is read at a fixed offset whatever the count, since all seven slots are
			// reserved in every layout.
			obj.Center = PointTransformer.ToObject(array, offset + 95);
			
			return obj;
		}
		
		public static void ToArray(Suilding obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			if (obj.Suilds == null)
			{
				array[offset + 1] = 1;
			} else {
				array[offset + 1] = 0;
				Serializator.WriteShort(array, (short)obj.Suilds.Count, offset + 2);
				int Suilds_Offset = 3;
				int Suilds_i = 0;
				foreach (Suild Suilds_value in obj.Suilds)
				{
					SuildTransformer.ToArray(Suilds_value, array, offset + 1 + Suilds_Offset);
					Suilds_Offset += 13;
					Suilds_i++;
					// Stops after seven elements, matching the seven reserved slots.
					if (Suilds_i == 7) break;
				}
			}
			PointTransformer.ToArray(obj.Center, array, offset + 95);
		}
		
		public static byte[] ToArray(Suilding obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		/// <summary>
		/// 4 + 7 × 13 = 95 bytes before Center, plus its 9 bytes: 104.
		/// </summary>
		public static int GetArraySize()
		{
			return 104;
		}
	}
	public class SystemState
	{
		public HashSet<GameServerState> GameServersStates;
	}
	
	/// <summary>
	/// Layout, 117159 bytes: flag at 0, set null flag at 1, count at 2–3, then five 23431-byte
	/// GameServerState slots starting at offset 4.
	/// </summary>
	public class SystemStateTransformer
	{
		private static readonly ObjectPool<SystemState> ObjectsPool = new ObjectPool<SystemState>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static SystemState ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static SystemState ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			SystemState obj = ObjectsPool.Get();
			if (array[offset + 1] == 1)
			{
				obj.GameServersStates = null;
			} else {
				// HashSet.Add ignores an element equal to one already present, so the rebuilt set
				// can hold fewer elements than the stored count.
				obj.GameServersStates = new HashSet<GameServerState>();
				int GameServersStates_ResidualCount = (int)Deserializator.ReadShort(array, offset + 2);
				// Clamped to the five slots, since ToArray stores the set's full Count.
				if (GameServersStates_ResidualCount > 5) GameServersStates_ResidualCount = 5;
				int GameServersStates_Offset = 3;
				for (int GameServersStates_i = 0; GameServersStates_i < GameServersStates_ResidualCount; GameServersStates_i++)
				{
					GameServerState GameServersStates_value = GameServerStateTransformer.ToObject(array, offset + 1 + GameServersStates_Offset);
					obj.GameServersStates.Add(GameServersStates_value);
					GameServersStates_Offset += 23431;
				}
			}
			
			return obj;
		}
		
		public static void ToArray(SystemState obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			if (obj.GameServersStates == null)
			{
				array[offset + 1] = 1;
			} else {
				array[offset + 1] = 0;
				Serializator.WriteShort(array, (short)obj.GameServersStates.Count, offset + 2);
				int GameServersStates_Offset = 3;
				int GameServersStates_i = 0;
				// HashSet enumeration order is not defined, so when the set holds more than five
				// elements, which five get written is not fixed by insertion order.
				foreach (GameServerState GameServersStates_value in obj.GameServersStates)
				{
					GameServerStateTransformer.ToArray(GameServersStates_value, array, offset + 1 + GameServersStates_Offset);
					GameServersStates_Offset += 23431;
					GameServersStates_i++;
					if (GameServersStates_i == 5) break;
				}
			}
		}
		
		public static byte[] ToArray(SystemState obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		public static int GetArraySize()
		{
			// 4 + 5 × 23431 = 117159.
			return 117159;
		}
	}
	public class TargetInfoDTO
	{
		public DynamicObjectType? Type;
		public byte LocalId;
		public bool VisibleByAnyBot;
	}
	
	/// <summary>
	/// Layout, 6 bytes: flag at 0, Type 1–3, LocalId 4, VisibleByAnyBot as one byte at 5.
	/// </summary>
	public class TargetInfoDTOTransformer
	{
		private static readonly ObjectPool<TargetInfoDTO> ObjectsPool = new ObjectPool<TargetInfoDTO>(2);
		private static readonly ByteArrayPool ArraysPool = new ByteArrayPool(GetArraySize(), 2);
		
		public static TargetInfoDTO ToObject(byte[] array)
		{
			return ToObject(array, 0);
		}
		
		public static TargetInfoDTO ToObject(byte[] array, int offset)
		{
			if (array[offset] == 1) return null;
			
			TargetInfoDTO obj = ObjectsPool.Get();
			short? TypeValue = Deserializator.ReadShortObject(array, offset + 1);
			if (TypeValue == null) obj.Type = null; else obj.Type = (DynamicObjectType)TypeValue;
			obj.LocalId = Deserializator.ReadByte(array, offset + 4);
			obj.VisibleByAnyBot = Deserializator.ReadBoolean(array, offset + 5);
			
			return obj;
		}
		
		public static void ToArray(TargetInfoDTO obj, byte[] array, int offset)
		{
			if (obj == null)
			{
				array[offset + 0] = 1;
				return;
			} else {
				array[offset + 0] = 0;
			}
			short? TypeValue = null;
			if (obj.Type != null) TypeValue = (short)obj.Type;
			Serializator.WriteShortObject(array, TypeValue, offset + 1);
			Serializator.WriteByte(array, obj.LocalId, offset + 4);
			Serializator.WriteBoolean(array, obj.VisibleByAnyBot, offset + 5);
		}
		
		public static byte[] ToArray(TargetInfoDTO obj)
		{
			byte[] array = ArraysPool.Get();
			ToArray(obj, array, 0);
			
			return array;
		}
		
		public static int GetArraySize()
		{
			return 6;
		}
	}
	/// <summary>
	/// Holds a total and a researched count for each module kind, plus grade counters.
	/// </summary>
	public class TierResearchInfoDTO
	{
		public int TotalChasises;
		public int ResearchedChasises;
		public int TotalBodies;
		public int ResearchedBodies;
		public int TotalScanners;
		public int ResearchedScanners;
		public int TotalHands;
		public int ResearchedHands;
		public int TotalGuns;
		public int ResearchedGuns;
		public int TotalMineModules;
		public int ResearchedMineModules;
		/// <summary>
		/// Nullable, unlike every other counter here, so it can carry no value at all.
		/// </summary>
		public int? GradesToOpenNextTier;
		public int ResearchedGrades;
	}
}
