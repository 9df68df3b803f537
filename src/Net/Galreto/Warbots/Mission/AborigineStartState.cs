/*
 * Holds the spawn state of an aborigine and builds it from server data. It adds race, kind,
 * danger, type id and life phase to the common character fields. The constructors without race or
 * kind fill in the defaults Нахляд and Альпинист. The transformer reads one SFS object per
 * creature into pooled instances.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Net.Galreto.Warbots.Mission
{
    /// <summary>
    /// Аборигены при старте игры
    /// </summary>
    public class AborigineStartState : CharacterProperty
    {

		private int _kind;
		public int Race
		{
			get { return _race; }
			set { _race = value; }
		}
		public int Kind
		{
			get { return _kind; }
			set { _kind = value; }
		}

		public AborigineStartState(byte id, float x, float y, float angleStance, float angleBase, int health, int maxHealth, int kind, int race) : base(id, x, y, angleStance, angleBase, health, maxHealth)
	    {
			Race = race;
		    Kind = kind;
	    }

		// хардкода
		public AborigineStartState(byte id, float x, float y, float angleStance, float angleBase, int health, int maxHealth, int kind) : base(id, x, y, angleStance, angleBase, health, maxHealth)
		{
			Race = (int) AborigineRace.Нахляд; 
			Kind = kind;
		}

		public AborigineStartState(byte id, float x, float y, float angleStance, float angleBase, int health, int maxHealth) : base(id, x, y, angleStance, angleBase, health, maxHealth)
		{
			Race = (int) AborigineRace.Нахляд; 
		    Kind = (int) AborigineKind.Альпинист; 
		}

		public AborigineStartState()
		{
			Race = (int) AborigineRace.Нахляд;
			Kind = (int) AborigineKind.Альпинист; 
		}

		private int _race;


	    private int _danger;
		private string _typeId;
	    private AborigineLifePhase _lifePhase;
	    public int Danger
	    {
	        get { return _danger; }
	        set { _danger = value; }
	    }

		public string TypeId
		{
			get { return _typeId; }
			set { _typeId = value; }
		}

	    public AborigineLifePhase LifePhase
	    {
	        get { return _lifePhase;}
            set { _lifePhase = value; }
	    }
    }

    /// <summary>
    /// Конвертирует данные полученные с сервера в список AborigineStartState
    /// </summary>
    public class AboriginesStateTransformer
    {
        private static readonly ObjectPool<AborigineStartState> ObjectsPool = new ObjectPool<AborigineStartState>(2);

        public static List<AborigineStartState> ToObject(ISFSArray msg)
        {
            // A null or empty array gives null, not an empty list.
            if (msg == null || msg.Size() <= 0)
            {
                return null;
            }

            var abors = new List<AborigineStartState>();

            for (int i = 0; i < msg.Size(); i++)
            {
                var alb = msg.GetSFSObject(i);
                var abor = ObjectsPool.Get();
                abors.Add(abor);

                abor.Id = (byte) alb.GetByte("id");

					abor.X = alb.GetFloat("x");

					// Y is flipped against the map height, the same way as in the diff decoder.
					abor.Y = GlobalSizeMap.SizeMapY * GlobalSizeMap.SizeTile - alb.GetFloat("y");
				

                abor.AngleStance = alb.GetFloat("a");
                abor.Health = alb.GetInt("hp");
                abor.MaxHealth = alb.GetInt("mhp");
                // Race, kind, danger and life phase come as bytes and are widened or cast.
                // AngleBase is not read here.
                abor.Race = alb.GetByte("r");
                abor.Kind = alb.GetByte("k");
                abor.Danger = alb.GetByte("d");
                abor.LifePhase = (AborigineLifePhase)alb.GetByte("lp");
				abor.TypeId = alb.GetUtfString("tid");
                abor.Pass = alb.GetUtfString("pass");
            }

            return abors;
        }

    }
}
