/*
 * Carries the partial per-tick state of one aborigine and decodes it from binary. Every setter
 * also raises a matching dirty flag, so AborigineControl.SetState applies only the fields that
 * changed. The transformer walks (id, key, value) records, taking objects from a pool and merging
 * all records with the same id into one object.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Mission
{
	/// <summary>
	/// Nothing here clears the dirty flags. Whoever consumes the object decides when a field counts
	/// as applied.
	/// </summary>
	public class AborigineDiffProperty : CharacterDiffProperty
	{

		private AborigineLifePhase _lifePhase;
		private float _rateFire;
		private float _currentCharge;
		private DynamicObjectType _targetType;
		private byte _targetId;

		public bool DirtyLifePhase;
		public bool DirtyRateFire;
		public bool DirtyCurrentCharge;
		public bool DirtyTargetType;
		public bool DirtyTargetId;

		public AborigineLifePhase LifePhase
		{
			get { return _lifePhase; }
			set
			{
				_lifePhase = value;
				DirtyLifePhase = true;
			}
		}

		public float RateFire
		{
			get { return _rateFire; }
			set
			{
				_rateFire = value;
				DirtyRateFire = true;
			}
		}

		public float CurrentCharge
		{
			get { return _currentCharge; }
			set
			{
				_currentCharge = value;
				DirtyCurrentCharge = true;
			}
		}

		public DynamicObjectType TargetType
		{
			get { return _targetType; }
			set
			{
				_targetType = value;
				DirtyTargetType = true;
			}
		}

		public byte TargetId
		{
			get { return _targetId; }
			set
			{
				_targetId = value;
				DirtyTargetId = true;
			}
		}
	}



    /// <summary>
    /// Добавление/удаление свойств аборигенов
    /// </summary>
    public class AborigineDiffPropertyListTransformer
    {
        private static readonly ObjectPool<AborigineDiffProperty> ObjectsPool = new ObjectPool<AborigineDiffProperty>(2);

        public static List<AborigineDiffProperty> ToObject(byte[] binaryData)
        {
            return ToObject(binaryData, 0);
        }

        /// <summary>
        /// Returns null when the byte at offset equals 1. Otherwise it reads a short record count
        /// at offset, and the records start two bytes later.
        /// </summary>
        public static List<AborigineDiffProperty> ToObject(byte[] binaryData, int offset)
        {
			if (binaryData[offset] == 1)
	        {
		        return null;
	        }

	        var list = new List<AborigineDiffProperty>();
	        

            var count = Deserializator.ReadShort(binaryData, offset); 
            int shift = 2;
            for (int i = 0; i < count; i++)
            {
                // Each record is a one-byte id, a one-byte key and a four-byte value. Records that
                // share an id update the same object, found by a linear search of the list.
                var id = Deserializator.ReadByte(binaryData, offset + shift); shift++;
                AborigineDiffProperty obj = list.Find((p) => { return p.Id == id; });
                if (obj == null)
                {
                    obj = ObjectsPool.Get();
                    list.Add(obj);
                    obj.Id = id;
                }
                var key = (ToBinaryKeyAttributes)Deserializator.ReadByte(binaryData, offset + shift);shift++;
                switch (key)
                {
                    case ToBinaryKeyAttributes.X:
                        obj.X = Deserializator.ReadFloat(binaryData, offset + shift); shift += 4;
                        break;
                    case ToBinaryKeyAttributes.Y:
                        // Flips Y against the map height. For example, with SizeMapY 100 and
                        // SizeTile 2, a value of 30 becomes 200 - 30 = 170.
                        obj.Y = GlobalSizeMap.SizeMapY*GlobalSizeMap.SizeTile - Deserializator.ReadFloat(binaryData, offset + shift); shift += 4;
                        break;
                    case ToBinaryKeyAttributes.AngleStance:
                        obj.AngleStance = Deserializator.ReadFloat(binaryData, offset + shift); shift += 4;
                        break;
                    case ToBinaryKeyAttributes.AngleBase:
                        obj.AngleBase = Deserializator.ReadFloat(binaryData, offset + shift); shift += 4;
                        break;
                    case ToBinaryKeyAttributes.Health:
                        obj.Health = Deserializator.ReadInteger(binaryData, offset + shift); shift += 4;
                        break;
					// Новые обявки
					case ToBinaryKeyAttributes.LifePhase:
				        obj.LifePhase = (AborigineLifePhase) Deserializator.ReadInteger(binaryData, offset + shift);
				        shift += 4;
				        break;
					case ToBinaryKeyAttributes.RateFire:
				        obj.RateFire = Deserializator.ReadFloat(binaryData, offset + shift); shift += 4;
				        break;
					case ToBinaryKeyAttributes.CurrentCharge:
				        obj.CurrentCharge = Deserializator.ReadFloat(binaryData, offset + shift); shift += 4;
				        break;
					case ToBinaryKeyAttributes.TargetType:
				        obj.TargetType = (DynamicObjectType) Deserializator.ReadInteger(binaryData, offset + shift);
				        shift += 4;
				        break;
					case ToBinaryKeyAttributes.TargetId:
				        // The target id arrives as a four-byte integer and is truncated to a byte.
				        obj.TargetId = (byte)Deserializator.ReadInteger(binaryData, offset + shift);
				        shift += 4;
				        break;
                }
            }
            return list;
        }
    }


}
