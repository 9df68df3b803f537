/*
 * Picks a random localized text for the loading screen from an XML list that is deserialized into
 * a static cache on first use.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

namespace Net.Galreto.Warbots.Information
{
    public class LoadingScreenInformation
    {
        public const string INFORMATION_FILE = "Game/Information/LoadingText";

        private static LoadingTextsXml _modulesDescriptionsXml;

        public static void Init()
        {
            if (_modulesDescriptionsXml == null)
            {
                TextReader textReader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                var serializer = new XmlSerializer(typeof (LoadingTextsXml));
                _modulesDescriptionsXml = (LoadingTextsXml) serializer.Deserialize(textReader);
                textReader.Close();
            }
        }

        public static string GetLoadingText()
        {
            Init();

            // Unity's integer Random.Range excludes the upper bound, so 4 texts give indices 0 to
            // 3. With an empty list, Range(0, 0) returns 0 and the indexer throws.
            int index = Random.Range(0, _modulesDescriptionsXml.InformationModuleToModels.Count);

            return _modulesDescriptionsXml.InformationModuleToModels[index].GetText();
        }
    }

    [XmlRootAttribute("LoadingTexts")]
    public class LoadingTextsXml
    {
        [XmlElement("LoadingText")]
        public List<LoadingTextXml> InformationModuleToModels = new List<LoadingTextXml>();
    }

    [XmlRootAttribute("LoadingText")]
    public class LoadingTextXml
    {
        [XmlAttribute("ru")]
        public string Ru;

        [XmlAttribute("en")]
        public string En;

        /// <summary>
        /// Texts come from the ru and en attributes. Any language other than Russian gets the
        /// English text.
        /// </summary>
        public string GetText()
        {
            switch (Context.Language)
            {
                case SupportLanguage.Russian:
                    return Ru;
                default:
                    return En;
            }
        }
    }
}
