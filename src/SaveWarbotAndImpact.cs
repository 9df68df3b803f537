/*
 * Keeps the warbot names and the impact id/count pairs shown in marketing, and stores them on the
 * server as one string variable. AddInformationForBotAndImpacts copies the given lists and writes
 * them out through SaveData. AddInformationInServer rebuilds both lists by parsing a string in the
 * same format. The getters return the live lists, creating empty ones when nothing is held, and
 * changes made through them are not sent to the server on their own.
 */
using System.Collections.Generic;
using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Server;
using UnityEngine;

/// <summary>
/// Класс необходим для сохранения наследий и ботов, которые были показаны в маркетинге.
/// </summary>
public class SaveWarbotAndImpact : MonoBehaviour
{
    private List<string> mvWarbotName;
    private List<KeyValuePair<string, int>> mvImpact;

    public void AddInformationForBotAndImpacts(List<string> warbots, List<KeyValuePair<string, int>> impacts)
    {
        mvWarbotName = new List<string>();
        // Copies into new lists, so later changes to the caller's lists do not affect what is
        // stored.
        mvWarbotName.AddRange(warbots);
        mvImpact = new List<KeyValuePair<string, int>>();
        mvImpact.AddRange(impacts);
        SaveData();
    }

    public List<string> GetWarbots()
    {
        if (mvWarbotName == null)
        {
            mvWarbotName = new List<string>();
        }
        return mvWarbotName;
    }

    public List<KeyValuePair<string, int>> GetImpacts()
    {
        if (mvImpact == null)
        {
            mvImpact = new List<KeyValuePair<string, int>>();
        }
        return mvImpact;
    }

    public void AddInformationInServer(string commands)
    {
        if (commands == null)
        {
            return;
        }

        // The text before the first '#' holds the names and the rest holds the impacts, e.g.
        // "a@b#x$3#y$5" splits into "a@b" and "x$3#y$5".
        int index = commands.IndexOf("#");
        string warbot = commands.Substring(0, index == -1 ? commands.Length : index);
        string impact = string.Empty;
        if (index != -1)
        {
            impact = commands.Substring(index + 1, commands.Length - (index + 1));
        }
        mvWarbotName = new List<string>();
        mvImpact = new List<KeyValuePair<string, int>>();
        
        if (warbot.Length > 0)
        {
            // Names are separated by '@': "a@b" yields a, then b; the loop ends when no '@' is
            // left.
            while (true)
            {
                int indexCommand = warbot.IndexOf("@");
                string item = warbot.Substring(0, indexCommand == -1 ? warbot.Length : indexCommand);
                mvWarbotName.Add(item);

                if (indexCommand == -1)
                {
                    break;
                }

                warbot = warbot.Substring(indexCommand + 1, warbot.Length - (indexCommand + 1));
            }
        }

        if (impact.Length > 0)
        {
            // Each impact entry is key$value and entries are separated by '#': "x$3#y$5" gives (x,
            // 3) and then (y, 5). Every entry needs a '$' and an integer value, otherwise
            // Substring or int.Parse throws.
            while (true)
            {
                int indexCommand = impact.IndexOf("$");
                string key = impact.Substring(0, indexCommand);
                impact = impact.Substring(indexCommand + 1, impact.Length - (indexCommand + 1));
                indexCommand = impact.IndexOf("#");
                string item = impact.Substring(0, indexCommand == -1 ? impact.Length : indexCommand);
                mvImpact.Add(new KeyValuePair<string, int>(key, int.Parse(item)));

                if (indexCommand == -1)
                {
                    break;
                }

                impact = impact.Substring(indexCommand + 1, impact.Length - (indexCommand + 1));
            }
        }
    }

    private void SaveData()
    {
        // Joins the names with '@' and appends "#key$value" for each impact, so names and keys
        // must not contain '@', '#' or '$'. With no names the string starts with '#', and the
        // parser then reads an empty name part.
        string commands = string.Empty;
        foreach (string item in mvWarbotName)
        {
            if (commands.Length > 0)
            {
                commands += "@";
            }
            commands += item;
        }
        foreach (KeyValuePair<string, int> item in mvImpact)
        {
            commands += "#";
            commands += item.Key;
            commands += "$";
            commands += item.Value;
        }
        Net.Galreto.Warbots.Server.Connection.Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);
        connection.OtherService.DefineVariable("SAVE_WARBOT_AND_IMPACT", commands);
    }
}
