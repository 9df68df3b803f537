using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Icons of the power-ups on the battle map, by what the power-up gives.
    /// </summary>
    public class PowerUpInformation
    {
        public const string INFORMATION_FILE = "Game/Information/PowerUpInformation";
        private static PowerUpsXml mXml;

        public static void Init(bool isReloaded)
        {
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(PowerUpsXml));
                mXml = deserializer.Deserialize(reader) as PowerUpsXml;
                reader.Close();
            }
        }

        /// <summary>
        /// The Resources path of the icon: the first of immortality, damage (berserk), health or
        /// shield (regen) and road speed that the power-up gives (is not zero or false) picks the
        /// kind. Null when it gives none of them or the kind has no icon.
        /// </summary>
        public static string GetPowerUpIcon(object immortality, object damage, object hp, object shp, object roadSpeed)
        {
            Init(false);
            CharacterManager.PowerUpEnum kind;
            if (Gives(immortality)) kind = CharacterManager.PowerUpEnum.Immortal;
            else if (Gives(damage)) kind = CharacterManager.PowerUpEnum.Berserk;
            else if (Gives(hp) || Gives(shp)) kind = CharacterManager.PowerUpEnum.Regen;
            else if (Gives(roadSpeed)) kind = CharacterManager.PowerUpEnum.Speed;
            else return null;
            PowerUpXml icon = mXml.PowerUps.Find(p => p.Kind == kind.ToString());
            return icon == null ? null : icon.Icon;
        }

        private static bool Gives(object value)
        {
            return value != null && Convert.ToDouble(value) != 0;
        }
    }

    [XmlRoot("PowerUps")]
    public class PowerUpsXml
    {
        [XmlElement("PowerUp")]
        public List<PowerUpXml> PowerUps = new List<PowerUpXml>();
    }

    public class PowerUpXml
    {
        /// <summary>
        /// A CharacterManager.PowerUpEnum name: Berserk, Regen, Speed or Immortal.
        /// </summary>
        [XmlAttribute("kind")]
        public string Kind;
        [XmlAttribute("icon")]
        public string Icon;
    }
}
