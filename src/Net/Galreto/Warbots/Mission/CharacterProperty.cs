/*
 * Holds one character's id, position, two angles, health and shield with their maxima, and the
 * owner's pass, as plain get/set properties over fields. The seven-argument constructor leaves
 * shield, maximum shield and pass at their defaults (0, 0, null). The properties from Id to Shield
 * are virtual so a subclass can override them; MaxHealth, MaxShield and Pass are not.
 */
namespace Net.Galreto.Warbots.Mission
{
    /// <summary>
    /// State of a character on the battle map: the start states and, with Dirty flags, the diffs.
    /// </summary>
    public class CharacterProperty
    {
        /// <summary>
        /// The id is a byte, so ids run from 0 to 255.
        /// </summary>
        protected byte _id;
        protected float _x;
        protected float _y;
        protected float _angleStance;
        protected float _angleBase;
        protected int _health;
        protected int _shield;
        private int _maxHealth;
        private int _maxShield;
        private string _pass;

        /// <summary>
        /// Leaves every field at its default, 0 for numbers and null for the pass, for callers that
        /// set the properties one by one.
        /// </summary>
        public CharacterProperty()
        {
        }

        /// <summary>
        /// Health is not checked against maxHealth, so a health above the maximum is stored as
        /// given.
        /// </summary>
        public CharacterProperty(byte id, float x, float y, float angleStance, float angleBase, int health, int maxHealth)
        {
            _id = id;
            _x = x;
            _y = y;
            _angleStance = angleStance;
            _angleBase = angleBase;
            _health = health;
            _maxHealth = maxHealth;
        }

        public virtual byte Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public virtual float X
        {
            get { return _x; }
            set { _x = value; }
        }

        public virtual float Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public virtual float AngleStance
        {
            get { return _angleStance; }
            set { _angleStance = value; }
        }

        public virtual float AngleBase
        {
            get { return _angleBase; }
            set { _angleBase = value; }
        }

        public virtual int Health
        {
            get { return _health; }
            set { _health = value; }
        }

        public virtual int Shield
        {
            get { return _shield; }
            set { _shield = value; }
        }

        public int MaxHealth
        {
            get { return _maxHealth; }
            set { _maxHealth = value; }
        }

        public int MaxShield
        {
            get { return _maxShield; }
            set { _maxShield = value; }
        }

        /// <summary>
        /// Pass of the owner, by which controls pick the colour of the character's marks.
        /// </summary>
        public string Pass
        {
            get { return _pass; }
            set { _pass = value; }
        }
    }
}
