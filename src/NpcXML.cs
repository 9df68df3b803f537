/*
 * Looks up NPC avatar records (id, portrait icon, first name and surname) from an XML document
 * parsed once on the first GetAvatar call. The portrait and name lookups go through GetAvatar.
 * OldstringToNew converts bracket-tagged text into color rich-text markup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Net.Galreto.Warbots;
using UnityEngine;

public class NpcXML
{
    public const string MODULES_FILE = "Game/Information/NpcXML";

    private static NpcDescriptionsXml _npcDescriptionsXml;

    /// <summary>
    /// Returns the cached record itself, or null when no avatar has the given id.
    /// </summary>
    public static AvatarDescriptionXml GetAvatar(string idAvatar)
    {
        if (_npcDescriptionsXml == null)
        {
            TextReader textReader = SingleStorage.GetPathToFile(MODULES_FILE);
            var serializer = new XmlSerializer(typeof (NpcDescriptionsXml));
            _npcDescriptionsXml = (NpcDescriptionsXml) serializer.Deserialize(textReader);
            textReader.Close();
        }

        AvatarDescriptionXml description = _npcDescriptionsXml.GetAvatar(idAvatar);

        if (description == null)
        {
            return null;
        }
        return description;
    }
    public static Texture GetAvatarImageToId(string idAvatar)
    {
        AvatarDescriptionXml description = GetAvatar(idAvatar);

        if (description == null)
        {
            return null;
        }

        // Loads the portrait from the Resources portrait folder using the icon attribute as the
        // file name. The as-cast gives null when nothing there loads as a Texture.
        return Resources.Load("UI/Atlass/Portraits/" + description.iconAvatar) as Texture;
    }
    
    /// <summary>
    /// Each '[' opens a color tag, each ']' ends the tag's opening part, and one closing tag per
    /// '[' is appended at the end. Example: "[ff0000]A[00ff00]B" gives
    /// "&lt;color=#ff0000&gt;A&lt;color=#00ff00&gt;B&lt;/color&gt;&lt;/color&gt;". Brackets are not
    /// checked for balance.
    /// </summary>
    public static string OldstringToNew(string text)
    {
        if (text==null)
        {
            return null;
        }

        int tagsCount = 0;
        String outString = String.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                outString += "<color=#";
                tagsCount++;
            }
            else if (text[i] == ']')
            {
                outString += ">";
            }
            else
            {
                outString += text[i];
            }
        }
        // All closing tags go at the end, so a color set partway through applies until the string
        // ends.
        for (var i = 0; i < tagsCount; i++)
        {
            outString += "</color>";
        }

        return outString;
    }

    public static string GetNameAvatar(string idAvatar)
    {
        AvatarDescriptionXml description = GetAvatar(idAvatar);

        if (description == null)
        {
            return null;
        }
        string name = description.GetName();

        return name;
    }
}

/// <summary>
/// Class for xml serialization of all Npc`s
/// </summary>
[XmlRootAttribute("npcs")]
public class NpcDescriptionsXml
{
    [XmlElement("avatar-description")]
    public List<AvatarDescriptionXml> avatars = new List<AvatarDescriptionXml>();

    public AvatarDescriptionXml GetAvatar(string idAvatar)
    {
        foreach (AvatarDescriptionXml avatar in avatars)
        {
            // Each avatar needs an avatar-id attribute, since Equals is called on it. The first
            // exact match in document order wins.
            if (avatar.Id.Equals(idAvatar))
            {
                return avatar;
            }
        }

        return null;
    }
}

[XmlRootAttribute("avatar-description")]
public class AvatarDescriptionXml
{
    [XmlAttribute("avatar-id")]
    public string Id;

    [XmlAttribute("avatar-icon")]
    public string iconAvatar;

    [XmlElement("avatar-name")]
    public string name;

    [XmlElement("avatar-surname")]
    public string surname;

    /// <summary>
    /// A missing surname concatenates as empty, giving the name followed by a trailing space.
    /// </summary>
    public string GetName()
    {
        return name + " " + surname;
    }
}
