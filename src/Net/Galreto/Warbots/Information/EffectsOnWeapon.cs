using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// The effects of one shot per weapon model (robots' guns by module model id, buildings' by
    /// their design object id): muzzle effects on the weapon, hit effects on the target.
    /// </summary>
    public class EffectsOnWeapon
    {
        public const string INFORMATION_FILE = "Game/Information/EffectsOnWeapon";
        private static EffectsOnWeaponsXml mXml;

        public static void Init(bool isReloaded)
        {
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(EffectsOnWeaponsXml));
                mXml = deserializer.Deserialize(reader) as EffectsOnWeaponsXml;
                reader.Close();
            }
        }

        /// <summary>
        /// Null when the weapon has no effects.
        /// </summary>
        public static EffectsOnWeaponXml GetEffectsByIdModule(string id)
        {
            Init(false);
            return mXml.Weapons.Find(w => w.Id == id);
        }
    }

    [XmlRoot("EffectsOnWeapon")]
    public class EffectsOnWeaponsXml
    {
        [XmlElement("Weapon")]
        public List<EffectsOnWeaponXml> Weapons = new List<EffectsOnWeaponXml>();
    }

    public class EffectsOnWeaponXml
    {
        [XmlAttribute("id")]
        public string Id;

        [XmlElement("Effect")]
        public List<EffectInformation> Effects = new List<EffectInformation>();
    }
}
