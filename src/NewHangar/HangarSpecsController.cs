/*
 * Shows a warbot's stats in a NewSpecs panel. Start registers nine rows, each under a string key,
 * and Init writes the matching WarbotInfo values into those rows. Init therefore expects Start to
 * have run first, and it returns early on null info.
 */
using Net.Galreto.Warbots.Model;
using UnityEngine;

namespace NewHangar
{
    public class HangarSpecsController : MonoBehaviour
    {
        public UILabel Title;
        public NewSpecs Specs;
        public UILabel Cryo;
        public UILabel ArmorPiercing;
        public UILabel HighTemperature;
        public UILabel HighExplosive;
        public UILabel Chemical;
        public UILabel Laser;

        // Use this for initialization
        public void Start()
        {
            InitSpecs();
        }

        public void Init(WarbotInfo info)
        {
            if (info == null)
                return;
            
            // These keys must match the first argument of the AddItem calls in InitSpecs exactly,
            // spaces included.
            Specs.SetValue("HP", info.Hp);
            Specs.SetValue("SPEED", info.RoadSpeed);
            Specs.SetValue("DAMAGE MAX", info.MaxDamage);
            Specs.SetValue("WEIGHT", info.Weight);
            Specs.SetValue("LOADLIMIT", info.LoadLimit);
            Specs.SetValue("SHIELD", info.Shield);
            Specs.SetValue("FIRE RANGE MAX", info.MaxAttackDistance);
            Specs.SetValue("FIRE RANGE MIN", info.MinAttackDistance);
            Specs.SetValue("VIEW RANGE", info.ViewRange);
        }


        void InitSpecs()
        {
            
            Specs.Clear();
            // The first argument is the key Init looks rows up by; every row gets the same fixed
            // numbers here.
            Specs.AddItem("HP", "HP", 100, 100, false);
            Specs.AddItem("SPEED", "SPEED", 100, 100, false);
            Specs.AddItem("DAMAGE MAX", "DAMAGE_MAX", 100, 100, false);
            Specs.AddItem("WEIGHT", "WEIGHT", 100, 100, false);
            Specs.AddItem("LOADLIMIT", "CAPACITY", 100, 100, false);
            Specs.AddItem("SHIELD", "SHIELD", 100, 100, false);
            Specs.AddItem("FIRE RANGE MAX", "FIRING_RANGE_MAX", 100, 100, false);
            Specs.AddItem("FIRE RANGE MIN", "FIRING_RANGE_MIN", 100, 100, false);
            Specs.AddItem("VIEW RANGE", "VIEW_RANGE", 100, 100, false);

            Specs.Configure(0000462);
        }
    }
}
