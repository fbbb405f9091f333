/*
 * Holds the list of game servers, filled from a JSON text asset loaded through Resources. It also
 * offers the last host the client connected to as a one-item sequence built from stored
 * preferences. LoadConfig is a coroutine that ends after one step, and a missing asset leaves the
 * list as it was. GetDownMessage starts a web request built from DownMessageUrl and a server's
 * host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The server list: read from the settings file ConfigPath under Resources, and the host the
/// client last connected to, kept in the "host"/"port" preferences.
/// </summary>
[Serializable]
public class FFServerConfiguration
{
    [Serializable]
    public class ServerConfigurationItem
    {
        public string Host;
        public int Port;
        public string Region;
        public string Status;

        /// <summary>
        /// Yields nothing when the stored host is empty or no port key exists. Region and Status
        /// are fixed values, not stored ones.
        /// </summary>
        public static IEnumerable<ServerConfigurationItem> LastConnectedHost
        {
            get
            {
                string host = PlayerPrefs.GetString("host", string.Empty);
                if (!string.IsNullOrEmpty(host) && PlayerPrefs.HasKey("port"))
                {
                    yield return new ServerConfigurationItem { Host = host, Port = PlayerPrefs.GetInt("port", 0), Region = "last", Status = "Open" };
                }
            }
        }
    }

    public string ConfigPath = "servers";

    public string DownMessageUrl = "http://{0}/down.txt";

    public List<ServerConfigurationItem> Configurations = new List<ServerConfigurationItem>();

    public IEnumerator LoadConfig()
    {
        TextAsset config = Resources.Load<TextAsset>(ConfigPath);
        if (config != null)
        {
            Configurations = JsonConvert.DeserializeObject<List<ServerConfigurationItem>>(config.text);
        }
        yield break;
    }

    public WWW GetDownMessage(ServerConfigurationItem item)
    {
        return new WWW(string.Format(DownMessageUrl, item.Host));
    }
}
