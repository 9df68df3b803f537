/*
 * Maps message identifiers to sound identifiers read from an XML file. VoiceNiraXML deserializes
 * the file into a static InformationsVoicesNiralXml on the first lookup, or again whenever
 * Init(true) is called. GetNameSoundForMessageId then searches the Voice entries by idMessage and
 * returns the soundId of the match, or null when nothing matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    public class VoiceNiraXML
    {
        public const string INFORMATION_FILE = "Game/Information/VoiceNiraXML";
        private static InformationsVoicesNiralXml mXml;

        /// <summary>
        /// inint informations
        /// </summary>
        public static void Init(bool isReloaded)
        {
            // The parsed list is cached in a static field for the whole process; passing true
            // rereads the file and replaces the cache.
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE); 
                XmlSerializer deserializer = new XmlSerializer(typeof(InformationsVoicesNiralXml));
                mXml = deserializer.Deserialize(reader) as InformationsVoicesNiralXml;
                reader.Close();
            }
        }
    
        /// <summary>
        /// Returns null both when no entry matches and when the matching entry has no soundId
        /// attribute.
        /// </summary>
        public static string GetNameSoundForMessageId(string Id)
        {
            Init(false);
            InformationVoiceNiraXml informationSound = mXml.Get(Id);
            if (informationSound != null)
            {
                return informationSound.idSound;
            }
            return null;
        }
    }

    [XmlRoot("VoiceNira")]
    public class InformationsVoicesNiralXml
    {
        [XmlElement("Voice")]
        public List<InformationVoiceNiraXml> InformationSounds = new List<InformationVoiceNiraXml>();
        /// <summary>
        /// Found description by identifier
        /// </summary>
        /// <param name="Id">Message identifier</param>
        /// <returns>Voice description class </returns>
        public InformationVoiceNiraXml Get(string Id)
        {
            // Exact, case-sensitive match; with duplicate idMessage values the first entry in file
            // order wins.
            return InformationSounds.Find(go => go.idMessage == Id);
        }
    }

    [XmlRoot("Voice")]
    public class InformationVoiceNiraXml
    {
        [XmlAttribute("idMessage")]
        public string idMessage;

        [XmlAttribute("soundId")]
        public string idSound;
    }
}
