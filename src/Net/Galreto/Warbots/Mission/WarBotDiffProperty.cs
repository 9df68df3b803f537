/*
 * Holds one war bot's id, position, two angles and health, each behind a property whose setter
 * also raises a matching public Dirty flag. A caller can then tell which values were assigned
 * since it last cleared the flags. Clearing happens only from outside, by writing the public Dirty
 * fields back to false. Setting a property to the value it already holds still marks it dirty,
 * because no setter compares old and new values.
 */
namespace Net.Galreto.Warbots.Mission
{
    public class WarBotDiffProperty
    {
        private byte _id;

        /// <summary>
        /// Each Dirty flag pairs with one property and is set only by that property's setter.
        /// </summary>
        public bool DirtyId = false;

        public byte Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                DirtyId = true;
            }
        }

        private float _x;

        public bool DirtyX = false;

        public float X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
                DirtyX = true;
            }
        }

        private float _y;

        public bool DirtyY = false;

        public float Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
                DirtyY = true;
            }
        }

        private float _angleStance;

        public bool DirtyAngleStance = false;

        public float AngleStance
        {
            get
            {
                return _angleStance;
            }
            set
            {
                _angleStance = value;
                DirtyAngleStance = true;
            }
        }

        private float _angleBase;

        public bool DirtyAngleBase = false;

        public float AngleBase
        {
            get
            {
                return _angleBase;
            }
            set
            {
                _angleBase = value;
                DirtyAngleBase = true;
            }
        }

        private int _health;

        public bool DirtyHealth = false;

        public int Health
        {
            get
            {
                return _health;
            }
            set
            {
                _health = value;
                DirtyHealth = true;
            }
        }

        /// <summary>
        /// Assigns the backing fields rather than the properties, so an object built here starts
        /// with every Dirty flag false even though every value is filled.
        /// </summary>
        public WarBotDiffProperty(byte id, float x, float y,
            float angleStance, float angleBase, int health)
        {
            _id = id;
            _x = x;
            _y = y;
            _angleStance = angleStance;
            _angleBase = angleBase;
            _health = health;
        }

        /// <summary>
        /// Leaves every value at its default of zero and every flag false. Only values later
        /// assigned through the properties are marked dirty.
        /// </summary>
        public WarBotDiffProperty() { }
    }
}
