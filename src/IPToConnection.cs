/*
 * Turns a server choice into the host string used to connect. Enum values map to fixed host names.
 * A name that is not a dotted IPv4 address gets an "even-" or "odd-" prefix, chosen by whether
 * Startup.ServerVersion is even or odd, while an address is returned unchanged.
 */
using Net.Galreto.Warbots;
using UnityEngine;

public static class IPToConnection
{
    public static string even = "even-";
    public static string odd = "odd-";

    public static string AddPrefix(IPToConnections StartingHost)
    {
        string hosts = EnumToString(StartingHost);
        Debug.Log("hosts := " + hosts);
        return AddPrefix(hosts);
    }

    public static string AddPrefix(string hostName)
    {
        Debug.Log("hostName := " + hostName);
        if(IsIPAddress(hostName))
        {
            Debug.Log("Ok address");
            return hostName;
        }

        // For example, with ServerVersion 7 "localhost" becomes "odd-localhost", and with version
        // 8 it becomes "even-localhost".
        if (Startup.ServerVersion%2==0)
        {
            hostName = even + hostName;
        }
        else
        {
            hostName = odd + hostName;
        }

        return hostName;
    }

    /// <summary>
    /// Splits on '.', and needs at least four parts, each parsing as an integer from 0 to 255.
    /// "localhost" has one part and returns false, and an empty part, as in "1..2.3", fails the
    /// parse.
    /// </summary>
    public static bool IsIPAddress(string hostName)
    {
        
        string[] temp = hostName.Split('.');
        if (temp.Length < 4) return false;
        
        foreach (string i in temp)
        {
            int num_i = 999;
           
            bool flag = int.TryParse(i, out num_i);
            if (flag)
            {
                if (num_i < 0 || num_i > 255)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
        return true;
    }

    public static string EnumToString(IPToConnections StartingHost)
    {
        // Any enum value without a case returns this default.
        string res = "localhost";
        switch (StartingHost)
        {
            case IPToConnections.alpha_warbotsonline_com:
                res = "alpha.game.example";
                break;
            case IPToConnections.game_server01_warbotsonline_com:
                res = "game-server01.game.example";
                break;
            case IPToConnections.dev_warbotsonline_com:
                res = "dev.game.example";
                break;
            case IPToConnections.ip_192_168_10_150_Jack:
                res = "192.168.10.150";
                break;
            case IPToConnections.ip_192_168_10_154:
                res = "192.168.10.154";
                break;
            case IPToConnections.localhost:
                res = "localhost";
                break;
           
        }
        return res;
        
    }
}
