/*
 * Turns resource class and resource type strings from server messages into enum values. It throws
 * for null or unrecognised input instead of returning a default.
 */
using CALTAVIA.Network.Messages;
using System;
using System.Collections.Generic;

namespace CALTAVIA.Network.Objects
{
    public class GameObjectUtils
    {
        /// <summary>
        /// Lazily built lookup from resource type text to a switch index. It is created on the
        /// first non-null call to ParseResourceType and reused afterwards.
        /// </summary>
        private static Dictionary<string, int> resTypeMap;

        /// <summary>
        /// Matching is exact and case-sensitive, so "PVE" parses but "pve" throws. A null raw skips
        /// the switch and reaches the throw, where null concatenates as an empty value in the
        /// message.
        /// </summary>
        public static ResourceClass ParseResourceClass(string raw)
        {
            if (raw != null)
            {
                switch (raw)
                {
                    case "RESOURCE":
                        return ResourceClass.RESOURCE;
                    case "PACKAGE":
                        return ResourceClass.PACKAGE;
                    case "PVE":
                        return ResourceClass.PVE;
                    case "ALLIANCE":
                        return ResourceClass.ALLIANCE;
                    case "ENDGAME":
                        return ResourceClass.ENDGAME;
                    case "JUNKYARD":
                        return ResourceClass.JUNKYARD;
                }
            }

            throw new Exception("Unsupported ResourceClass value " + raw);
        }

        public static ResourceType ParseResourceType(string raw)
        {
            if (raw != null)
            {
                if (resTypeMap == null)
                {
                    resTypeMap = new Dictionary<string, int>(9) {
                        {"TYPE_1", 0},
                        {"TYPE_2", 1},
                        {"TYPE_3", 2},
                        {"TYPE_4", 3},
                        {"TYPE_5", 4},
                        {"TYPE_ALL", 5},
                        {"TYPE_XP", 6},
                        {"CREDITS", 7},
                        {"TYPE_EQ", 8}
                    };
                }

                int res;
                // Two steps: the dictionary maps the text to an index from 0 to 8, then the switch
                // maps that index to the enum. Example: "CREDITS" gives 7, which returns
                // ResourceType.CREDITS; an unknown key fails TryGetValue and falls through to the
                // throw.
                if (resTypeMap.TryGetValue(raw, out res))
                {
                    switch (res)
                    {
                        case 0:
                            return ResourceType.TYPE_1;
                        case 1:
                            return ResourceType.TYPE_2;
                        case 2:
                            return ResourceType.TYPE_3;
                        case 3:
                            return ResourceType.TYPE_4;
                        case 4:
                            return ResourceType.TYPE_5;
                        case 5:
                            return ResourceType.TYPE_ALL;
                        case 6:
                            return ResourceType.TYPE_XP;
                        case 7:
                            return ResourceType.CREDITS;
                        case 8:
                            return ResourceType.TYPE_EQ;
                    }
                }
            }

            throw new Exception("Unsupported ResourceType value " + raw);
        }
    }
}
