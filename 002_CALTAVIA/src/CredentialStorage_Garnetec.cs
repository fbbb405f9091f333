/*
 * Keeps one login token in PlayerPrefs under a fixed key, and reports through the inherited state
 * whether a token is present. Start marks the storage READY. Init then reads the saved token and
 * moves to HAS_CREDENTIALS or NO_CREDENTIALS. SetCredentials and WipeCredentials change both
 * ReceivedCredentials and the saved key, which SetGarnetecCredentials writes and saves at once.
 */
using UnityEngine;

public class CredentialStorage_Garnetec : CredentialStorage
{
	public const string DEFAULT_NAME = "Garnetec";

	// Hardcoded
	public const string CredentialKey = "loginCredentialsGarnetec";

	/// <summary>
	/// Only an empty name gets the default, so a name set in the inspector is kept.
	/// </summary>
	void Awake()
	{
		if(string.IsNullOrEmpty(StorageName))
		{
			StorageName = DEFAULT_NAME;
		}
	}

	void Start()
	{
		SetState( CredentialStorageStates.READY );
	}

	/// <summary>
	/// A missing saved token leaves the storage usable for a new account (NO_CREDENTIALS).
	/// </summary>
	public override void Init()
	{
		string currentToken = PlayerPrefs.GetString( CredentialKey, string.Empty );
		if(string.IsNullOrEmpty(currentToken))
		{
			SetState( CredentialStorageStates.NO_CREDENTIALS );
		}
		else
		{
			ReceivedCredentials = currentToken;
			SetState( CredentialStorageStates.HAS_CREDENTIALS );
		}
	}

	public override void SetCredentials(string credentials)
	{
		DisableLogging.Logger.Log("CredentialStorage_Garnetec : Set!");
		ReceivedCredentials = credentials;
		SetGarnetecCredentials(credentials);
		SetState( CredentialStorageStates.HAS_CREDENTIALS );
	}

	public override void WipeCredentials()
	{
		SetGarnetecCredentials(null);
		ReceivedCredentials = null;
		// Only HAS_CREDENTIALS drops to NO_CREDENTIALS; READY or FAILED stay as they are, though
		// the token is gone.
		if(State == CredentialStorageStates.HAS_CREDENTIALS)
		{
			SetState( CredentialStorageStates.NO_CREDENTIALS );
		}
	}

	public override bool AcceptsCredentials
	{
		get
		{
			return State == CredentialStorageStates.HAS_CREDENTIALS ||
			State == CredentialStorageStates.NO_CREDENTIALS;
		}
	}

	/// <summary>
	/// Stores the token for the next start; null or empty removes it.
	/// </summary>
	public static void SetGarnetecCredentials(string credentials)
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
}
