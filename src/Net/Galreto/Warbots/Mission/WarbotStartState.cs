/*
 * Holds a warbot's starting state and builds a list of them from a server message array.
 * WarbotsStateTransformer.ToObject reads each entry's fields into an instance drawn from a shared
 * static pool. It measures Y from the opposite map edge and decodes the structure bytes with
 * WarbotTransformer. The two shorter constructors create an empty Model.Warbot, and the longest
 * takes one from the caller.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Mission;
using Sfs2X.Entities.Data;
using Net.Galreto.Warbots.Serialization;
using UnityEngine;
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Mission
{
	public class WarbotStartState : CharacterProperty {
		private Model.Warbot _structure;
		private long _accountId;

		public WarbotStartState(byte id, float x, float y, float angleStance, float angleBase, int health, int maxHealth, Model.Warbot structure) : base(id, x, y, angleStance, angleBase, health, maxHealth)
		{
			Structure = structure;
		}

        public WarbotStartState(byte id, float x, float y, float angleStance, float angleBase, int health, int maxHealth) : base(id, x, y, angleStance, angleBase, health, maxHealth)
		{
            Structure = new Net.Galreto.Warbots.Model.Warbot();
		}

        public WarbotStartState()
		{
            Structure = new Net.Galreto.Warbots.Model.Warbot();
		}

		public Model.Warbot Structure
		{
			get
			{
				return _structure;
			}
			set
			{
				_structure = value;
			}
		}

		public long AccountId
		{
			get
			{
				return _accountId;
			}
			set
			{
				_accountId = value;
			}
		}
    }

	public class WarbotsStateTransformer
	{
		/// <summary>
		/// Shared by every call to ToObject, which draws one instance per array entry from it.
		/// </summary>
		private static readonly ObjectPool<WarbotStartState> ObjectsPool = new ObjectPool<WarbotStartState>(2);

        public WarbotsStateTransformer()
        {
        }

        public static List<WarbotStartState> ToObject(ISFSArray msg)
		{
			// A null or empty array yields null rather than an empty list, so callers have to
			// check for null.
			if (msg == null || msg.Size() <= 0)
				return null;
			var result = new List<WarbotStartState>();

			for (int index = 0; index < msg.Size(); index++)
			{
				var entryData = msg.GetSFSObject(index);
				WarbotStartState newInstance = ObjectsPool.Get();
				result.Add(newInstance);
				newInstance.Id = entryData.GetByte("id"); 
				newInstance.X = entryData.GetFloat("x");

				// Y is taken from the opposite edge: map height SizeMapY*SizeTile minus the
				// incoming y. For example, 64 tiles of size 2 give height 128, so an incoming y of
				// 10 becomes 118.
				newInstance.Y = GlobalSizeMap.SizeMapY*GlobalSizeMap.SizeTile - entryData.GetFloat("y");

				newInstance.AngleStance = entryData.GetFloat("ca");
				newInstance.AngleBase = entryData.GetFloat("ga");
				newInstance.Health = entryData.GetInt("hp");
                newInstance.MaxHealth = entryData.GetInt("mhp");

                // The shield fields are optional; when a key is absent the instance keeps the
                // value it already had.
                if (entryData.ContainsKey("shp"))
                    newInstance.Shield = entryData.GetInt("shp");

                if (entryData.ContainsKey("mshp"))
                    newInstance.MaxShield = entryData.GetInt("mshp");

				newInstance.AccountId = entryData.GetLong("aid");
				// The structure is decoded from the byte array, starting at offset 0.
				newInstance.Structure = WarbotTransformer.ToObject(entryData.GetByteArray("struct").Bytes, 0);
			    newInstance.Pass = entryData.GetUtfString("pass");
			}
			return result;
		}
	}
}
