/*
 * Holds the application's version number as a compile-time string constant.
 */
using DisableLogging;
using UnityEngine;
using CALTAVIA.Network;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class AMMSettings
{
    public const string VERSION_NUMBER = "1.5";
}
