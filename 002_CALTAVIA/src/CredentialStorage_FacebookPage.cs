/*
 * Storage that sets itself to FAILED on Awake and overrides nothing else.
 */
using UnityEngine;

public class CredentialStorage_FacebookPage : CredentialStorage
{
	void Awake()
	{
		SetState( CredentialStorageStates.FAILED );
	}
}
