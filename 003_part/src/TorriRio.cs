/*
 * Holds the plugin's shared state: the JSON configuration, a cache of SKU details and a table of
 * pending native callbacks. Callback registers a success/failure pair under a fresh numeric id and
 * returns a target string built from this object's name, OnCallback and that id. OnCallback later
 * parses a reply, removes the matching entry so it fires at most once, and passes the decoded
 * payload to the success or failure action. A reply either carries its text inline or names a file
 * that is read and then deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/**
 * Plugin entry-point
 */
public partial class TorriRio : MonoBehaviour {
	/// <summary>
	/// Must be assigned before Init runs, since LoadConfig reads its text.
	/// </summary>
	public TextAsset ConfigJson;
	private ConfigData Config;
	/// <summary>
	/// Stays null until a SKU query succeeds; callers treat null as meaning no details are loaded.
	/// </summary>
	private Dictionary<string, SkuDetails> SkuDetailsData = null;
	private PlayServicesStatusType PlayServicesStatus = PlayServicesStatusType.UNKNOWN;
	public static TorriRio Instance { get; private set; }

	private Dictionary<long, PendingCallback> PendingCallbacks = new Dictionary<long, PendingCallback>();

    private Queue<Action<object>> Queue = new Queue<Action<object>>();

	public void Awake()
	{
		// The most recent Awake wins; the static purchase parser reads the SKU cache through this
		// reference.
		Instance = this;
	}

	public bool Initialized { get; private set; }

	private ConfigData LoadConfig()
	{
		// The JSON must wrap the settings in a top-level "TorriRio" object; a missing wrapper
		// leaves Config null and later reads of Config.Android throw.
		Config = JsonConvert.DeserializeObject<ConfigDataHelper>(ConfigJson.text).TorriRio;
		return Config;
	}
	
	public SkuDetails GetSkuDetails(string id)
    {
        if (this.SkuDetailsData == null)
        {
			return null;
		}

		SkuDetails details = null;

        if (this.SkuDetailsData.TryGetValue(id, out details))
        {
            return details;
        }

		return null;
	}
	
	public class ConfigData
	{
		public List<string> sku_ids;
		public AndroidConfig Android;
	}

	public class ConfigDataHelper
	{
        public ConfigData TorriRio;
	}

	private class PendingCallback
	{
		/// <summary>
		/// Static, so ids are unique across all instances; the pre-increment makes the first id 1.
		/// </summary>
		private static long NextId = 0;

		public PendingCallback(Action<string> onSuccess, Action<string> onFailure)
		{
			Id = ++NextId;
			Created = DateTime.UtcNow;
			OnSuccess = onSuccess;
			OnFailure = onFailure;
		}

		public long Id { get; private set; }

		public DateTime Created { get; private set; }

		public Action<string> OnSuccess { get; private set; }
		
		public Action<string> OnFailure { get; private set; }
	}

	public string Callback(Action<string> onSuccess, Action<string> onFailure = null)
	{
		var callback = new PendingCallback(onSuccess, onFailure);
		// With a GameObject named Plugin and id 3, this gives "Plugin.OnCallback.3".
		var target = name + ".OnCallback." + callback.Id;

		PendingCallbacks.Add(callback.Id, callback);

		return target;
	}

	// message format: <cbid>:<format><success>:<payload>
	// supported formats:
	// 0: string (payload = message)
	// 1: string to file (payload = file path)
	public void OnCallback(string result)
	{
		// The limit of 3 keeps any colons inside the payload: "3:01:a:b" splits into "3", "01" and
		// "a:b", so the format is '0', the success flag is '1' and the payload is "a:b".
		var split = result.Split(new char[] { ':' }, 3);
		var cbId = Convert.ToInt64(split[0]);

		PendingCallback cb = null;
		if (PendingCallbacks.TryGetValue(cbId, out cb))
		{
			PendingCallbacks.Remove(cbId);
			// Only '1' as the second character means success; any other flag goes to OnFailure.
			if (split[1][1] == '1')
			{
				if (cb.OnSuccess != null)
				{
					cb.OnSuccess(GetCallbackMessage(split[1][0], split[2]));
				}
				else
				{
					Debug.Log("Unhandled Callback success " + split[2]);
				}
			}
			else
			{
				if (cb.OnFailure != null)
				{
					cb.OnFailure(GetCallbackMessage(split[1][0], split[2]));
				}
				else
				{
					Debug.LogWarning("Unhandled Callback failure " + split[2]);
				}
			}
		}
		else
		{
			Debug.LogWarning("No PendingCallback for result: " + result);
		}
	}

	// format 0: string (payload = message)
	// format 1: string to file (payload = file path)
	string GetCallbackMessage(char format, string payload) {
		switch (format)
		{
			case '0': return payload;
			case '1':
				{
					var filePath = payload;
					Debug.Log("GetCallbackMessage " + filePath);
					// The file is deleted after it is read, so a second reply naming the same file
					// would fail.
					var text = System.IO.File.ReadAllText(filePath, System.Text.Encoding.UTF8);
					System.IO.File.Delete(filePath);
					return text;
				}
			default:
				Debug.LogWarning("unsupported format " + format);
				return null;
		}
	}
}
