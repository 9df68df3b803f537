/*
 * Maps three race keywords to plural English display names, filled once by the static constructor.
 */
using System.Collections.Generic;

public class Races
{
    public static Dictionary<string, string> RacesKeywords;

    static Races()
    {
        RacesKeywords = new Dictionary<string, string>();
        RacesKeywords.Add("varas", "Varases");
        RacesKeywords.Add("shiss", "Shisses");
        RacesKeywords.Add("ultra-shiss", "Ultra-shisses");
    }
}
