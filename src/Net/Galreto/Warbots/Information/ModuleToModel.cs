/*
 * Two-way lookup between module ids and model names, from an XML document deserialized once into a
 * static cache. Each Information element pairs a module attribute with a model attribute. GetModel
 * and GetModule search the same list in opposite directions, initialise the cache first, and
 * return the first match or null.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Net.Galreto.Warbots.Information
{
    public class ModuleToModel
    {
        public const string INFORMATION_FILE = "Game/Information/ModuleToModel";

        private static InformationsModuleToModelXml _modulesDescriptionsXml;

        public static void Init()
        {
            if (_modulesDescriptionsXml == null)
            {
                TextReader textReader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                var serializer = new XmlSerializer(typeof (InformationsModuleToModelXml));
                _modulesDescriptionsXml = (InformationsModuleToModelXml) serializer.Deserialize(textReader);
                textReader.Close();
            }
        }

        public static string GetModelByModuleId(string moduleId)
        {
            Init();

            return _modulesDescriptionsXml.GetModel(moduleId);
        }

        public static string GetModuleIdByModel(string modelName)
        {
            Init();

            return _modulesDescriptionsXml.GetModule(modelName);
        }
    }

    [XmlRootAttribute("Informations")]
    public class InformationsModuleToModelXml
    {
        [XmlElement("Information")]
        public List<InformationModuleToModelXml> InformationModuleToModels = new List<InformationModuleToModelXml>();

        /// <summary>
        /// The first pair in document order wins. A module id listed twice only ever resolves to
        /// its first model.
        /// </summary>
        public string GetModel(string moduleId)
        {
            InformationModuleToModelXml information =
                InformationModuleToModels.Find(go => go.Module == moduleId);

            return information != null ? information.Model : null;
        }

        /// <summary>
        /// When several modules share one model, only the first module in the document is returned.
        /// </summary>
        public string GetModule(string model)
        {
            InformationModuleToModelXml information =
                InformationModuleToModels.Find(go => go.Model == model);

            return information != null ? information.Module : null;
        }
    }

    [XmlRootAttribute("Information")]
    public class InformationModuleToModelXml
    {
        [XmlAttribute("module")]
        public string Module;

        [XmlAttribute("model")]
        public string Model;

        public string ToModel()
        {
            return Model;
        }

        public string ToModule()
        {
            return Module;
        }
    }
}
