/*
 * Holds connection and mission settings read from a space-separated command line. Init sets the
 * defaults: empty strings, port 9933 and isReadCMD false. SetCMDLine then overwrites them, but
 * only when there are at least six tokens and the game is not running in the editor.
 */
using System.Text.RegularExpressions;
using System;

public static class CMDParser
{
    public static bool isReadCMD;
    public static string HOST;
    public static int PORT;
    public static string ID_MAP;
    public static string ID_MISSION;
    public static string NAME_USER;

    public static void Init()
    {
        isReadCMD = false;
        NAME_USER = ID_MISSION = ID_MAP = HOST = string.Empty;
        PORT = 9933;
    }

    public static void SetCMDLine(string  line)
    {
        string[] parts = Regex.Split(line, " ");
        if (parts.Length <= 5 || UnityEngine.Application.isEditor)
            return;
        isReadCMD = true;
        // Token 0 is skipped. For "x h 9933 u m7 s3" the result is HOST=h, PORT=9933, NAME_USER=u,
        // ID_MAP=m7 and ID_MISSION=s3.
        HOST = parts[1];
        PORT = Convert.ToInt32(parts[2]);
        NAME_USER = parts[3];
        ID_MISSION = parts[5];
        ID_MAP = parts[4];
    }
}
