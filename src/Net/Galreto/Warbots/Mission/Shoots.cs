/*
 * Describes one shot: the type and byte id of the shooter and the target, the weapon id, its
 * damage kind and a damage amount. The fields are protected so subclasses can set them directly.
 * Clone builds a fresh instance with the same values.
 */
using System;
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Mission
{
    public class Shoots
    {
        protected DynamicObjectType _typeShooter;
        /// <summary>
        /// Ids are single bytes, so they range from 0 to 255 for each object type.
        /// </summary>
        protected byte _idShooter;

        protected DynamicObjectType _typeTarget;
        protected byte _idTarget;

        protected byte _idWeapon;
        protected WeaponDamageKind _damageKind;
        protected int _damage;

        public DynamicObjectType TypeShooter
        {
            get { return _typeShooter; }
            set { _typeShooter = value; }
        }

        public byte IdShooter
        {
            get { return _idShooter; }
            set { _idShooter = value; }
        }

        public DynamicObjectType TypeTarget
        {
            get { return _typeTarget; }
            set { _typeTarget = value; }
        }

        public byte IdTarget
        {
            get { return _idTarget; }
            set { _idTarget = value; }
        }

        public byte IdWeapon
        {
            get { return _idWeapon; }
            set { _idWeapon = value; }
        }

        public Int32 Damage
        {
            get { return _damage; }
            set { _damage = value; }
        }

        public WeaponDamageKind DamageKind
        {
            get { return _damageKind; }
            set { _damageKind = value; }
        }

        public static Shoots Clone(Shoots shoot)
        {
            // The copy is created with new rather than taken from ShootsTransformer's pool. Every
            // field is a value type and is copied, so later changes to either object leave the
            // other as it was.
            var result = new Shoots
            {
                _damage = shoot._damage,
                _damageKind = shoot._damageKind,
                _idShooter = shoot._idShooter,
                _idTarget = shoot._idTarget,
                _idWeapon = shoot._idWeapon,
                _typeShooter = shoot._typeShooter,
                _typeTarget = shoot._typeTarget
            };

            return result;
        }
    }
}
