/*
 * Base component for a credential store: it holds the State, changed through SetState, which logs
 * each change, plus virtual Init, SetCredentials and WipeCredentials hooks that do nothing here.
 */
using UnityEngine;
using DisableLogging;
using Newtonsoft.Json;

public class CredentialStorage : MonoBehaviour
{
	public string StorageName;
	public CredentialStorageStates State;
	public string ReceivedCredentials;
	public bool NeedsPermission;

	/// <summary>
	/// Defaults to false, so a storage that does not override this refuses credentials.
	/// </summary>
	public virtual bool AcceptsCredentials { get { return false; } }

	public virtual void Init() {}
	public virtual void SetCredentials(string credentials) {}
	public virtual void WipeCredentials() {}

	public void SetState(CredentialStorageStates newState)
	{
		DisableLogging.Logger.Log(this.GetType().Name + ": " + State + " => " + newState);
		State = newState;
	}
}
