/*
 * Mirrors every Unity log message into a UITextList, timestamped and coloured by type, and keeps
 * the list scrolled to the newest line.
 */
using UnityEngine;
using System;

public class LogToLabel : MonoBehaviour
{
    public UITextList TextList;

	// Use this for initialization
	void Awake ()
	{
        Application.RegisterLogCallback((string condition, string stackTrace, LogType type) =>
        {
            string strStyle = String.Empty;
            string text = string.Empty;
            if (type == LogType.Warning)
            {
                strStyle = "[ffff00]";
            }
            else if (type == LogType.Error)
            {
                strStyle = "[ff0000]";
            }

            text += string.Format("[{0:HH:mm:ss.fff}] : ", DateTime.Now);
            text += strStyle;
            text += condition;
            // This closes the colour tag. Warnings are yellow and errors red; other types get no
            // colour tag but still receive this closing marker.
            text += "[-]";
            TextList.Add (text);
            TextList.scrollValue = 1;
        });
	}
}
