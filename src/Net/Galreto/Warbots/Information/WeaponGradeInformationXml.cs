using System.Collections.Generic;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// XML descrioption weapon 
    /// </summary>
    [XmlRoot("Weapons")]
    public class GradeInformationsXml
    {
        /// <summary>
        /// List information
        /// </summary>
        [XmlElement("Weapon")]
        public List<GradeInformationXml> Information = new List<GradeInformationXml>();

        /// <summary>
        /// Found description by identifier
        /// </summary>
        /// <param name="id">Weapon identifier</param>
        /// <returns>Weapon description class </returns>
        public GradeInformationXml GetInformationById(string id)
        {
            return this.Information.Find(go => go.Id == id);
        }

        /// <summary>
        /// Found description by module identifier
        /// </summary>
        /// <param name="moduleId">Module identifier</param>
        /// <returns>Weapon description class </returns>
        public GradeInformationXml GetInformationByModule(string moduleId)
        {
            return Information.Find(go => go.ModuleId == moduleId);
        }
    }


    [XmlRoot("Weapon")]
    public class GradeInformationXml
    {
        [XmlAttribute("id")]
        public string Id;

        /// <summary>
        /// ID module identifier
        /// </summary>
        [XmlAttribute("moduleId")]
        public string ModuleId;

        #region FIELDS XML

        /// <summary>
        /// Holds one image per grade, with the grade name in the id attribute.
        /// </summary>
        [XmlElement("GradeImage")]
        public List<GradeImageInformationXml> Information = new List<GradeImageInformationXml>();

        #endregion

    }

    /// <summary>
    /// XML Class grade
    /// </summary>
    [XmlRoot("GradeImage")]
    public class GradeImageInformationXml
    {
        
        [XmlAttribute("id")]
        public string Id;

        [XmlAttribute("image")]
        public string ImageName;
    }
}
