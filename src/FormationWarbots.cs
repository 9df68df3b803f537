/*
 * Holds a warbot formation as a list of integer (key, value) pairs, sorted by key, and stores it
 * on the server as a variable. It can also send positions derived from the list for a mission.
 * SaveFormation replaces the list, sorts it and serializes it. SendServerFormation turns each
 * pair's value into a 2D coordinate through FormationWarbotsXML and sends one position per warbot.
 * GetFormation hands out the list itself.
 */
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

using Random = UnityEngine.Random;

public class FormationWarbots : MonoBehaviour
{
    private int[] DefaultKeys = { 3, 4, 5, 6, 8 };
    private List<KeyValuePair<int, int>> mvKey;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public List<KeyValuePair<int, int>> GetFormation()
    {
        return mvKey;
    }

    public void Init(string key)
    {
        if (key == null)
        {
            return;
        }
        var rows = Regex.Split(key, "#");
        mvKey = new List<KeyValuePair<int, int>>();
    }

    public void SaveFormation(List<KeyValuePair<int, int>> keys)
    {
        mvKey = new List<KeyValuePair<int, int>>();
        mvKey.AddRange(keys);
        SortingFormation();
        string formationString = string.Empty;
        foreach (KeyValuePair<int, int> itens in mvKey)
        {
            // Each pair adds "key#value#", so pairs (1,7) and (2,3) give "1#7#2#3#", ending with a
            // separator.
            formationString += itens.Key + "#" + itens.Value + "#";
        }
        Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);//get new connection

        connection.OtherService.DefineVariable("SAVE_WARBOT_FORMATION", formationString, null);
    }
    public void SendServerFormation(long missionId, List<string> warbots)
    {
        List<KeyValuePair<float, float>> positions = new List<KeyValuePair<float, float>>();
        // Requires mvKey to have been set by SaveFormation or Init. Positions follow the sorted
        // order and stop at the shorter list: with 5 pairs and 3 warbots, only the first 3 values
        // are sent.
        for (int count = 0; count < mvKey.Count; count++)
        {
            if (count >= warbots.Count)
                break;
            Vector2 currentPossition = FormationWarbotsXML.GetCordinate(mvKey[count].Value);
            positions.Add(new KeyValuePair<float, float>(currentPossition.x, currentPossition.y));
        }
        Connection connection = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game);//get new connection
        connection.MissionService.SetBotsShape(missionId, warbots, positions);
    }

    public void SortingFormation()
    {
        // Orders by Key only. List.Sort is not stable, so pairs with equal keys may end up in any
        // order.
        mvKey.Sort(delegate(KeyValuePair<int, int> emp1, KeyValuePair<int, int> emp2)
        {
            return emp1.Key.CompareTo(emp2.Key);
        }
        );
    }
}
