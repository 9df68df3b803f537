/*
 * Holds resource path prefixes as constants; each ends with a slash so a file name can be appended
 * directly.
 */
using UnityEngine;

public static class GlobalDirectionForFile
{   
    public const string		BlueprintIconForResearch       = "UI/Atlass/BlueprintResearch/";
    public const string		BlueprintResearchBigRobot      = "UI/Atlass/BlueprintResearchBigRobot/";
    public const string		AvatarIcon                     = "UI/Atlass/Portraits/";
}
