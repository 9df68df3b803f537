/*
 * Plain data holders for a mission type's text and a quest giver's profile fields, with no
 * behavior.
 */
using System.Xml.Serialization;

namespace Descriptions
{
    public class MissionTypeDescription
    {
        public string Id;
        public string Title;
        public string Text;
    }

    public class QuestGiver
    {
        public string Id;
        public string Name;
        public string Faction;
        public string FactionPosition;
        public string Age;
    }
}
