/*
 * Maps a SupportLanguage to a two-letter prefix: English gives "en", Russian gives "ru", and any
 * other value falls back to "en".
 */
using UnityEngine;
using Net.Galreto.Warbots.Information;

public static class SupportLanguageExt{

    public static string GetPrefix(this SupportLanguage lang)
    {
        var res = "en";
        
        switch (lang)
        {
            case SupportLanguage.English:
                res = "en";
                break;
            case SupportLanguage.Russian:
                res = "ru";
                break;
        }
        return res;

    }


}
