/*
 * Holds inspector-assigned references to scene objects for one robot's parts, in two parallel
 * sets. The first set covers the chassis, base, two arms, scan and the lettered weapon fields. The
 * second set has one Surf-prefixed field for each field of the first set. The class has no
 * methods, so whatever uses these references does so from outside it. Unity serializes public
 * fields by name, so renaming one drops the object assigned to it in the scene.
 */
using UnityEngine;
using Net.Galreto.Warbots.Model;
using Net.Galreto.Warbots.Information;
using ModelData = Net.Galreto.Warbots.Model;


namespace Net.Galreto.Warbots.GameObjectFactory
{
    /// <summary>
    /// Both sets hold nineteen fields, and each Surf field mirrors by name the field of the first
    /// set that has the same suffix.
    /// </summary>
    public class WarbotStructureControl : MonoBehaviour
    {
        /// <summary>
        /// Игоны
        /// </summary>
        public GameObject Chasis,
                          Base, 
                          ArmLeft, 
                          ArmRight,
                          Scan,
                          WeaponK,
                          WeaponM,
                          WeaponO,
                          WeaponP,
                          WeaponN,
                          WeaponQ,
                          WeaponD,
                          WeaponF,
                          WeaponH,
                          WeaponI,
                          WeaponG,
                          WeaponE,
                          WeaponY,
                          WeaponZ;
        /// <summary>
        /// модули для выбора
        /// </summary>
        public GameObject SurfChasis,
                          SurfBase, 
                          SurfArmLeft, 
                          SurfArmRight,
                          SurfScan,
                          SurfWeaponK,
                          SurfWeaponM,
                          SurfWeaponO,
                          SurfWeaponP,
                          SurfWeaponN,
                          SurfWeaponQ,
                          SurfWeaponD,
                          SurfWeaponF,
                          SurfWeaponH,
                          SurfWeaponI,
                          SurfWeaponG,
                          SurfWeaponE,
                          SurfWeaponY,
                          SurfWeaponZ;
    }
}
