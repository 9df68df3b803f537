/*
 * Looks up weapon grade image names from an XML text asset loaded through Unity's Resources. The
 * first lookup of any kind deserializes the asset once into a static GradeInformationsXml.
 * GetaNameImage finds the weapon entry by module id, then the GradeImage inside it whose id equals
 * the grade's name.
 */
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots.Model;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// information about weapon grades
    /// </summary>
    public class WeaponGradeInformation
    {
        public const string INFORMATION_FILE = "Game/Information/WeaponScheme";
        private static GradeInformationsXml _InformationXml;
       

        public WeaponGradeInformation()
        {
        }

    
        /// <summary>
        /// load file XML information about weapon grades
        /// </summary>
        public static void Init()
        {
            // There is no reload flag, so once parsed the data stays cached for the rest of the
            // process.
            if (_InformationXml == null)
            {
                //with resource
                var text = (UnityEngine.Resources.Load(INFORMATION_FILE) as UnityEngine.TextAsset).text;
                StringReader reader = new StringReader(text);
                XmlSerializer deserializer = new XmlSerializer(typeof(GradeInformationsXml));
                _InformationXml = deserializer.Deserialize(reader) as GradeInformationsXml;
                reader.Close();
            }
        }
    
        public static GradeInformationXml GetWeaponInformationById(string Id)
        {
            Init();
            return _InformationXml.GetInformationById(Id);
        }

        public static GradeInformationXml getWeaponInformationByModule(string moduleId)
        {
            Init();
            return _InformationXml.GetInformationByModule(moduleId);
        }

        public static string GetaNameImage(string moduleId, GradeEnum gradeEnum)
        {
            // ToString gives the enum member's name, so the GradeImage id in the XML must spell
            // that member exactly, case included.
            var gradeStr = gradeEnum.ToString();
            var weaponInformation = getWeaponInformationByModule(moduleId);
            var ico = weaponInformation.Information.Find(go => go.Id == gradeStr);
            return ico.ImageName;
        }
    }
}
