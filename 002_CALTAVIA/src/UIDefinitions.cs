/*
 * Static lookups turn requirement keys and resource types into icon names, with an empty string
 * for anything not mapped.
 */
using UnityEngine;

using CALTAVIA.Network.Messages;

public class UIDefinitions
{
    /// <summary>
    /// The five TYPE keys map to themselves and final_upgrade to WorkersHelmet; string comparison
    /// is exact and case-sensitive, so "type_1" gives an empty string.
    /// </summary>
    public static string GetRequirementIcon(string key)
    {
        if(key == "TYPE_1")
            return "TYPE_1";
        if(key == "TYPE_2")
            return "TYPE_2";
        if(key == "TYPE_3")
            return "TYPE_3";
        if(key == "TYPE_4")
            return "TYPE_4";
        if(key == "TYPE_5")
            return "TYPE_5";

        if(key == "final_upgrade")
            return "WorkersHelmet";

        return string.Empty;
    }

    /// <summary>
    /// Most values map to their own enum name; CREDITS and TYPE_XP use other names, and any value
    /// not listed falls to the empty-string default.
    /// </summary>
    public static string GetResourceIcon(ResourceType type)
    {
        switch(type)
        {
            case ResourceType.TYPE_1:
            {
                return "TYPE_1";
            }
            case ResourceType.TYPE_2:
            {
                return "TYPE_2";
            }
            case ResourceType.TYPE_3:
            {
                return "TYPE_3";
            }
            case ResourceType.TYPE_4:
            {
                return "TYPE_4";
            }
            case ResourceType.TYPE_5:
            {
                return "TYPE_5";
            }
            case ResourceType.TYPE_ALL:
            {
                return "TYPE_ALL";
            }
            case ResourceType.CREDITS:
            {
                return "gold";
            }
            case ResourceType.TYPE_XP:
            {
                return "HeroXp";
            }
            case ResourceType.TYPE_EQ:
            {
                return "TYPE_EQ";
            }
            default:
            {
                return string.Empty;
            }
        }
    }
}
