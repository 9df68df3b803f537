/*
 * Character snapshot that records which fields were assigned. Each overridden property setter
 * stores the value in the base class's backing field and raises the matching Dirty flag, so a
 * consumer can apply only the fields that changed. The parameterized constructor writes the
 * backing fields directly and leaves every flag false. Nothing in this class clears the flags, so
 * they stay set on an instance until other code resets them.
 */
using UnityEngine;
using Net.Galreto.Warbots.Serialization;
namespace Net.Galreto.Warbots.Mission
{
	public class CharacterDiffProperty : CharacterProperty
	{
        /// <summary>
        /// The flags start false and are set only by the matching property setter.
        /// </summary>
        public bool DirtyId;
        public bool DirtyX;
        public bool DirtyY;
        public bool DirtyAngleStance;
        public bool DirtyAngleBase;
        public bool DirtyHealth;
        public bool DirtyShield;
        /// <summary>
        /// Fills the backing fields without touching the flags, so an instance built this way
        /// reports no changes.
        /// </summary>
        public CharacterDiffProperty(byte id, float x, float y, float angleStance, float angleBase, int health, int shield)
        {
            this._id = id;
            this._x = x;
            this._y = y;
            this._angleStance = angleStance;
            this._angleBase = angleBase;
            this._health = health;
            this._shield = shield;
        }

        /// <summary>
        /// Leaves every field and flag at its default value.
        /// </summary>
        public CharacterDiffProperty()
	    {
	    }

        // Id.
        public override byte Id
        {
            get
            {
                return this._id;
            }
            // The flag is raised on every assignment, even when the value is unchanged.
            set
            {
                this._id = value;
                this.DirtyId = true;
            }
        }

        // X.
        public override float X
        {
            get
            {
                return this._x;
            }
            set
            {
                this._x = value;
                this.DirtyX = true;
            }
        }

        // Y.
        public override float Y
        {
            get
            {
                return this._y;
            }
            set
            {
                this._y = value;
                this.DirtyY = true;
            }
        }

        // AngleStance.
        public override float AngleStance
        {
            get
            {
                return this._angleStance;
            }
            set
            {
                this._angleStance = value;
                this.DirtyAngleStance = true;
            }
        }

        // AngleBase.
        public override float AngleBase
        {
            get
            {
                return this._angleBase;
            }
            set
            {
                this._angleBase = value;
                this.DirtyAngleBase = true;
            }
        }

        // Health.
        public override int Health
        {
            get
            {
                return this._health;
            }
            set
            {
                this._health = value;
                this.DirtyHealth = true;
            }
        }

        // Shield.
        public override int Shield
        {
            get
            {
                return this._shield;
            }
            set
            {
                this._shield = value;
                this.DirtyShield = true;
            }
        }

	}
}
