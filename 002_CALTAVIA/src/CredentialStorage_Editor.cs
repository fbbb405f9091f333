/*
 * Credential store for use inside the editor. Start sets it to READY in the editor and to FAILED
 * anywhere else. Init then takes the inspector-set OverwriteToken as the credentials, or reports
 * NO_CREDENTIALS when that token is empty. Wiping only changes State and leaves
 * ReceivedCredentials as it was.
 */
using UnityEngine;
using Newtonsoft.Json;

public class CredentialStorage_Editor : CredentialStorage
{
	public string OverwriteToken;

	void Start()
	{
		if(Application.isEditor)
		{
			DelayedActivate();
		}
		else
		{
			SetState( CredentialStorageStates.FAILED );
		}
	}

	void DelayedActivate()
	{
		SetState( CredentialStorageStates.READY );
	}

	public override void Init()
	{
		string currentToken = OverwriteToken;
		if(currentToken == string.Empty)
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

	}

	public override void WipeCredentials()
	{
		if(State == CredentialStorageStates.HAS_CREDENTIALS)
		{
			SetState( CredentialStorageStates.NO_CREDENTIALS );
		}
	}

	public override bool AcceptsCredentials
	{
		get
		{
			// Accepts credentials only once State is HAS_CREDENTIALS or NO_CREDENTIALS, as Init
			// leaves it; READY and FAILED refuse.
			return State == CredentialStorageStates.HAS_CREDENTIALS ||
			State == CredentialStorageStates.NO_CREDENTIALS;
		}
	}
}
