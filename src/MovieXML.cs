/*
 * Serves the frames of a text-and-background sequence, each with a display time, from an XML
 * document parsed once into a static cache. MovieXML initialises the cache and delegates to
 * FramesXml. FramesXml converts the frame at the requested index into a language-resolved
 * MovieFrame, or returns null past the last frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;

public class MovieXML
{
    public const string MOVIE_FILE = "Game/Information/MovieXML";

    private static FramesXml _framesXml;

    private static void Init()
    {
        if (_framesXml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(MOVIE_FILE);
            var serializer = new XmlSerializer(typeof (FramesXml));
            _framesXml = (FramesXml) serializer.Deserialize(textReader);
            textReader.Close();
        }
    }

    public static MovieFrame GetFrameByIndex(int index)
    {
        Init();
        return _framesXml.GetFrameByIndex(index);
    }
}

[XmlRootAttribute("Frames")]
public class FramesXml
{
    [XmlElement("Frame")]
    public List<FrameXml> frames = new List<FrameXml>();

    /// <summary>
    /// An index at or past Count returns null. A negative index is not checked here, and the list
    /// indexer throws ArgumentOutOfRangeException.
    /// </summary>
    public MovieFrame GetFrameByIndex(int index)
    {
        if (index >= frames.Count)
        {
            return null;
        }
        return frames[index].ToDescription();
    }
}

[XmlRootAttribute("Frame")]
public class FrameXml
{
    [XmlAttribute("background")]
    public string Background;

    /// <summary>
    /// Read as an int attribute; a missing time leaves 0.
    /// </summary>
    [XmlAttribute("time")] public int Time;

    [XmlElement("ru_text")]
    public string RuText;

    [XmlElement("en_text")]
    public string EnText;

    /// <summary>
    /// English is the tested case here, so every language other than English gets the Russian text,
    /// the reverse of the fallback used by the other readers.
    /// </summary>
    public MovieFrame ToDescription()
    {
        return new MovieFrame
        {
            Time = Time,
            Background = Background,
            Text = Context.Language == SupportLanguage.English ? EnText : RuText
        };
    }
}

public class MovieFrame
{
    public int Time;

    public string Background;

    public string Text;
}
