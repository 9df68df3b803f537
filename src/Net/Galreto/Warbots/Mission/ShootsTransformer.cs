/*
 * Decodes a binary list of shots into Shoots objects taken from a shared pool, returning null when
 * the leading flag byte is 1.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Mission
{
    public class ShootsTransformer
    {
        private static readonly ObjectPool<Shoots> ObjectsPool = new ObjectPool<Shoots>(2);


        public static List<Shoots> ToObject(byte[] binaryData)
        {
            return ToObject(binaryData, 0);
        }

        public static List<Shoots> ToObject(byte[] binaryData, int offset)
        {
            if (binaryData[offset] == 1) // isNULL

            {
                return null;
            }

            var list = new List<Shoots>();

            // The short count is read at offset itself, and records begin two bytes later.
            var count = Deserializator.ReadShort(binaryData, offset);

            var counter = 2;
            for (var i = 0; i < count; i++)
            {

                // Each record is six single bytes: shooter type, shooter id, target type, target
                // id, weapon id and damage kind. A count of 3 therefore spans 2 + 18 = 20 bytes.
                // Unlike the rig reader, every record gets its own object even when ids repeat.
                Shoots shoot = ObjectsPool.Get();
                
                list.Add(shoot);

                shoot.TypeShooter = (DynamicObjectType)Deserializator.ReadByte(binaryData, offset + counter);
                counter++;
                shoot.IdShooter = Deserializator.ReadByte(binaryData, offset + counter);
                counter++;
                shoot.TypeTarget = (DynamicObjectType)Deserializator.ReadByte(binaryData, offset + counter);
                counter++;
                shoot.IdTarget = Deserializator.ReadByte(binaryData, offset + counter);
                counter++;
                shoot.IdWeapon = Deserializator.ReadByte(binaryData, offset + counter);
                counter++;
                shoot.DamageKind = (WeaponDamageKind)Deserializator.ReadByte(binaryData, offset + counter);
                counter++;
            }
            return list;
        }

    }
}
