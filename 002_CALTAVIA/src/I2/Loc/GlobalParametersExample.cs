/*
 * Supplies fixed values for the global parameters WINNER and NUM PLAYERS; any other name returns
 * null.
 */
using UnityEngine;

namespace I2.Loc
{
    public class GlobalParametersExample : RegisterGlobalParameters
	{
        public override string GetParameterValue(string ParamName)
		{
			if (ParamName == "WINNER")         return "Marlo";
            if (ParamName == "NUM PLAYERS")    return 5.ToString();
			return null;
		}
	}
}
