/*
 * Loads window layouts from an XML file on first request and looks them up by id. Each Window
 * element carries id, type, time and command attributes plus lists of Button, Icon and Question
 * children. Buttons refer to text ids, which are resolved through EntityWindowTextXml when a
 * window is logged. The parsed root is kept in a static field, so the file is read only once per
 * run.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class EntityWindowXML
{
    private const string FILE = "Game/Information/EntityWindow";
    static private RootWindowsXml Root;

    public EntityWindowXML()
    {
    }

    /// <summary>
    /// Triggers the lazy load, then returns the first window with the given id, or null.
    /// </summary>
    public static RootWindowXml GetText(string textId)
    {
        InitRoot();

        return Root.GetWindow(textId);
    }

    private static void InitRoot()
    {
        if (Root == null)
        {
            var reader = SingleStorage.GetPathToFile(FILE);

            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(RootWindowsXml));
            Root = serializer.Deserialize(reader) as RootWindowsXml;
            reader.Close();
        }
    }
}

[XmlRoot("Windows")]
public class RootWindowsXml
{
    [XmlElement("Window")]
    public List<RootWindowXml> Windows = new List<RootWindowXml>();

    /// <summary>
    /// Writes nothing itself; each window logs its own contents through the Unity console.
    /// </summary>
    public void ToString()
    {
        foreach (RootWindowXml root in Windows)
        {
            root.ToString();
        }
    }

    public RootWindowXml GetWindow(string id)
    {
        foreach (RootWindowXml root in Windows)
        {
            if (root.Id == id)
                return root;
        }

        return null;
    }
}

[XmlRoot("Window")]
public class RootWindowXml
{
   [XmlAttribute("id")]
    public string Id;

    [XmlAttribute("type")]
    public string Type;

    [XmlAttribute("time")]
    public string Time;

    [XmlAttribute("command")]
    public string Command;

   /// <summary>
   /// Each repeated Button element becomes one entry; an absent element leaves the list empty
   /// rather than null.
   /// </summary>
   [XmlElement("Button")]
    public List<ButtonWindowXml> Buttons = new List<ButtonWindowXml>();

    [XmlElement("Icon")]
    public List<IconWindowXml> Icons = new List<IconWindowXml>();

    [XmlElement("Question")]
    public List<QuestionWindowXml> Questions = new List<QuestionWindowXml>();

    /// <summary>
    /// Logs the window id, then each button with its target window, position and both language
    /// texts of its question, then icons and questions. The text lookups load the window text file
    /// if it is not yet cached.
    /// </summary>
    public void ToString()
    {
        UnityEngine.Debug.Log("Id := " + Id);
        foreach (ButtonWindowXml button in Buttons)
        {
            UnityEngine.Debug.Log("Buttons Id := " + button.Open_Window_Id + " position := " + button.Position + " ru := " + EntityWindowTextXml.GetText(button.Question_Id).Ru + " en := " + EntityWindowTextXml.GetText(button.Question_Id).En);
        }

        foreach (IconWindowXml icon in Icons)
        {
            UnityEngine.Debug.Log("Icon Id := " + icon.Id + " position := " + icon.Position);
        }

        foreach (QuestionWindowXml question in Questions)
        {
            UnityEngine.Debug.Log("Question Id := " + question.Id);
        }
    }
}

[XmlRoot]
public class ButtonWindowXml
{
   [XmlAttribute("open_window_id")]
    public string Open_Window_Id;

   [XmlAttribute("end_dialog_id")]
    public string End_Dialog_Id;

   [XmlAttribute("position")]
    public string Position;

   [XmlAttribute("question_id")]
    public string Question_Id;

   [XmlAttribute("answer_id")]
    public string Answer_Id;
}


[XmlRoot]
public class IconWindowXml
{
   [XmlAttribute("id")]
    public string Id;

   [XmlAttribute("position")]
    public string Position;

    [XmlAttribute("name_id")]
    public string Name_Id;
}

[XmlRoot]
public class QuestionWindowXml
{
    [XmlAttribute("question_id")]
    public string Id;
}
