/*
 * Holds hex color codes for chat message parts and wraps text in bracketed color markup that
 * closes with a [-] reset tag.
 */
using System;

public class ColorConstants
{

    public static readonly string ChatMessageTimestampColor = "8EF580";
    public static readonly string ChatMessageAuthorColor = "FF704F";
    public static readonly string ChatMessageAllianceColor = "FF704F";


    public static string SetColor(string color, string line)
    {
        // [8EF580]05:00 [-][FF704F]AUTH[-]: text
        return String.Format("[{0}]{1}[-]", color, line);
    }

}
