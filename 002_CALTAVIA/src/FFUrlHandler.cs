using System;
using UnityEngine;

/// <summary>
/// Reads the deep link the app was opened with, e.g. "scheme://tokenOnce/TOKEN", and queues its
/// path parts as a command for GameAuthentication.
/// </summary>
public class FFUrlHandler : MonoBehaviour
{
    public string[] QueuedCommand;

    public void CheckUrl()
    {
        string url = Application.absoluteURL;
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
        string path = schemeEnd >= 0 ? url.Substring(schemeEnd + 3) : url;
        QueuedCommand = Array.ConvertAll(path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries), Uri.UnescapeDataString);
    }
}
