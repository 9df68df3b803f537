/*
 * Reads the quest item names from an XML resource once and keeps them in a static field;
 * Init(true) parses the file again. GetQuestItemDescriptionById finds the entry by id and copies
 * it into a QuestItemDescription that holds only the name in the current language.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Net.Galreto.Warbots.Information
{
    /// <summary>
    /// Names of the quest items that drop boxes may hold.
    /// </summary>
    public class QuestItem
    {
        public const string INFORMATION_FILE = "Game/Information/QuestItem";
        private static QuestItemsXml mXml;

        public static void Init(bool isReloaded)
        {
            if (mXml == null || isReloaded)
            {
                TextReader reader = SingleStorage.GetPathToFile(INFORMATION_FILE);
                XmlSerializer deserializer = new XmlSerializer(typeof(QuestItemsXml));
                mXml = deserializer.Deserialize(reader) as QuestItemsXml;
                reader.Close();
            }
        }

        /// <summary>
        /// The item in the player's language; null when the id is unknown.
        /// </summary>
        public static QuestItemDescription GetQuestItemDescriptionById(string id)
        {
            Init(false);
            // Find compares ids with ==, so the match is exact and case-sensitive; if two entries
            // share an id, the first one in the file wins.
            QuestItemXml item = mXml.Items.Find(i => i.Id == id);
            if (item == null) return null;
            var description = new QuestItemDescription();
            description.Id = item.Id;
            // Only Russian selects RuName. Every other language gets EnName, which is null when
            // the enName attribute is missing.
            description.Name = Context.Language == SupportLanguage.Russian ? item.RuName : item.EnName;
            return description;
        }
    }

    [XmlRoot("QuestItems")]
    public class QuestItemsXml
    {
        [XmlElement("Item")]
        public List<QuestItemXml> Items = new List<QuestItemXml>();
    }

    public class QuestItemXml
    {
        [XmlAttribute("id")]
        public string Id;
        [XmlAttribute("ruName")]
        public string RuName;
        [XmlAttribute("enName")]
        public string EnName;
    }

    public class QuestItemDescription
    {
        public string Id;
        public string Name;
    }
}
