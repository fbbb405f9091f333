/*
 * In debug builds only, shows every logged exception in a modal with its message and stack trace;
 * TestCrash throws on purpose to try this out.
 */
using System;
using UnityEngine;

public class ExceptionCatcher : MonoBehaviour
{
    void Start()
    {
        if (Debug.isDebugBuild)
        {
            Application.logMessageReceived += HandleException;
        }
    }

    private void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            UIViewManager.Instance.ShowModal("APPLICATION CRASHED!", "CONDITION: \n" + condition + "\n\nSTACK TRACE: \n" + stackTrace, false, null, NGUIText.Alignment.Center);
        }
    }

    /// <summary>
    /// Can be run from the component's context menu in the Unity inspector.
    /// </summary>
    [ContextMenu("Crash")]
    public void TestCrash()
    {
        throw new Exception("Kaboom!");
    }
}
