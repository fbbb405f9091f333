/*
 * Facebook credential store kept in PlayerPrefs under one fixed key. Start marks it READY, and
 * Init loads the saved token. SetCredentials writes and saves the token, and WipeCredentials
 * deletes the key. Static members read and write the same key without needing an instance.
 */
using UnityEngine;
using Newtonsoft.Json;
using DisableLogging;

public class CredentialStorage_Facebook : CredentialStorage
{
	public const string DEFAULT_NAME = "Facebook";

	// Hardcoded
	public const string CredentialKey = "loginCredentialsFB";

	void Start()
	{
		SetState( CredentialStorageStates.READY );
	}

	public override void Init()
	{
		string currentToken = PlayerPrefs.GetString( CredentialKey, string.Empty );
		// A missing or empty saved token gives FAILED here, not NO_CREDENTIALS as the editor store
		// reports.
		if(string.IsNullOrEmpty(currentToken))
		{
			SetState( CredentialStorageStates.FAILED );
		}
		else
		{
			ReceivedCredentials = currentToken;
			SetState( CredentialStorageStates.HAS_CREDENTIALS );
		}
	}

	public override void SetCredentials(string credentials)
	{
		DisableLogging.Logger.Log("CredentialStorage_Facebook : Set!");
		ReceivedCredentials = credentials;
		PlayerPrefs.SetString( CredentialKey, credentials );
		// Save writes the change to disk at once rather than at quit.
		PlayerPrefs.Save();
		SetState( CredentialStorageStates.HAS_CREDENTIALS );
	}

	public override void WipeCredentials()
	{
		// Passing null takes the DeleteKey branch.
		SetFacebookCredentials(null);
		// State drops to NO_CREDENTIALS only from HAS_CREDENTIALS.
		if(State == CredentialStorageStates.HAS_CREDENTIALS)
		{
			SetState( CredentialStorageStates.NO_CREDENTIALS );
		}
	}

	public static void SetFacebookCredentials(string credentials)
	{
		if(string.IsNullOrEmpty(credentials))
		{
			PlayerPrefs.DeleteKey( CredentialKey );
		}
		else
		{
			PlayerPrefs.SetString( CredentialKey, credentials );
		}
		PlayerPrefs.Save();
	}

	public static string FacebookCredentials
	{
		get
		{
			// Returns null, not an empty string, when nothing is stored.
			return PlayerPrefs.GetString( CredentialKey, null );
		}
		set
		{
			SetFacebookCredentials(value);
		}
	}
}
