/*
 * Shows one credential storage as a list row with its type name and state. It forwards Use and
 * Wipe presses to the storage and to the UIProviderListView two levels up.
 */
using UnityEngine;

public class UICredentialStorage : MonoBehaviour
{
    public CredentialStorage CurrentStorage;
    public UILabel       StateLabel;
    public UILabel       NameLabel;
    public GameObject    WipeButton;
    public GameObject   UseButton;

    void Start()
    {
        
    }

    public void Initialize(CredentialStorage currentStorage)
    {
        CurrentStorage = currentStorage;

        NameLabel.text = CurrentStorage.GetType().Name;
        StateLabel.text = CurrentStorage.State.ToString();

        // Failed storages get red text and no buttons; storages without credentials hide only
        // Wipe; storages with credentials keep both buttons as they were.
        if (CurrentStorage.State == CredentialStorageStates.FAILED)
        {
            StateLabel.color = Color.red;

            UseButton.SetActive(false);
            WipeButton.SetActive(false);
        }
        else if (CurrentStorage.State == CredentialStorageStates.NO_CREDENTIALS)
        {
            StateLabel.color = Color.yellow;

            WipeButton.SetActive(false);
        }
        else if (CurrentStorage.State == CredentialStorageStates.HAS_CREDENTIALS)
        {
            StateLabel.color = Color.green;
        }

    }


    public void UseStorage()
    {
        DisableLogging.Logger.Log("Use:" + CurrentStorage.GetType().Name);

        // Expects the UIProviderListView on the grandparent transform; the credentials are read
        // from the storage at click time.
        transform.parent.parent.GetComponent<UIProviderListView>().UsedStorage = CurrentStorage;
        transform.parent.parent.GetComponent<UIProviderListView>().SelectedCredentials = CurrentStorage.ReceivedCredentials;
    }

    public void WipeStorage()
    {
        DisableLogging.Logger.Log("Wipe:" + CurrentStorage.GetType().Name);

        CurrentStorage.WipeCredentials();
    }
  
}
