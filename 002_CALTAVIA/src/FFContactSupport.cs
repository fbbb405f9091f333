using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Networking;

/// <summary>
/// FFContactSupport.
/// 
/// Support this prefab in your main menu scene. 
///
/// FFContactSupport.Instance should not be null after loading this scene (it will
/// persist between scenes).
/// </summary>
public class FFContactSupport : MonoBehaviour {

	/// <summary>
	/// status is the HTTP code. message is the response body, or the request error when the body is
	/// null.
	/// </summary>
	public delegate void ResponseHandler(long status, string message);

	public static FFContactSupport Instance { get; private set; }

	void Awake()
	{
		// Keeps the first instance, and any later copy destroys itself.
		if (Instance != null) {
            DisableLogging.Logger.LogWarning("FFContactSupport.Instance != null");

            Destroy (gameObject);
			return;
		}

		Instance = this;
	}
		
	void Start()
	{
		// Done in Start, after Awake has kept or destroyed this copy.
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// Contacts Support. The ticket IDs have to be managed by your game, the response callback only notifies you on success or failure.
	/// If you want to retain the API response in yoru progress messages, make sure that the API somehow exposes analog IDs so that you can later
	/// retrieve the API response using the same client ID. 
	/// The structure and content of the messages is entirely up to your game, the dictionary will be serialized by this component and the
	/// data will be forwarded to the API in an unchanged form.
	/// </summary>
	/// <returns>nothing directly.</returns>
	/// <param name="data">data for the support ticket. You may store whatever you want.</param>
	/// <param name="callback">callback when done or failed.</param>
	public void ContactSupport(Dictionary<string,object> data, ResponseHandler callback)
	{
		StartCoroutine (DoContactSupport (data, callback));
	}

	IEnumerator DoContactSupport(Dictionary<string,object> dictionary, ResponseHandler callback)
	{
		var settings = new JsonSerializerSettings();
		settings.Converters.Add (new StringEnumConverter ());
		var body = JsonConvert.SerializeObject (dictionary);
		UnityWebRequest request = ClientPlatform.CreateReportRequest (body, "/support/ticket", "application/json");
		yield return request.Send ();
		long statusCode = request.responseCode;
		var statusMessage = request.downloadHandler.text;
		// Only 200 counts as success, so any other code, even another 2xx, is logged as a failure.
		if (statusCode == 200) {
			DisableLogging.Logger.Log("Support contacted, ticket: " + statusMessage);
		}
		else {
			Debug.LogWarning("could not contact support: " + statusMessage + "\n" + request.error + "\n" + statusMessage);
		}
		// The callback fires once the request finishes, whatever the status.
		callback (statusCode, statusMessage != null ? statusMessage : request.error);
		// Disposed only after the callback has run.
		request.Dispose ();
	}
}
