/*
 * Lists credential providers as table entries and shows the live connection state. Update runs
 * every frame and colours the label: CONNECTED is green, LOGIN is cyan, and any other state is
 * replaced by a yellow Connecting text. PopulateWithProviders adds one entry per storage and flags
 * the table for repositioning.
 */
using System;
using UnityEngine;

public class UIProviderListView : UIView
{
    public GameObject EntryPrefab;
    public UITable TableRoot;
    public UILabel ConnectedLabel;

    public bool Finished = false;

    public CredentialStorage UsedStorage;
    [HideInInspector]
    public string SelectedCredentials = String.Empty;

	void Update()
	{
		ConnectedLabel.text = GameApi.Instance.ConnectionStatus.ToString();
		if (GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.CONNECTED) {
			ConnectedLabel.color = Color.green;
		} else if (GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN) {
			ConnectedLabel.color = Color.cyan;
		} else {
			ConnectedLabel.text = "Connecting...";
			ConnectedLabel.color = Color.yellow;
		}
	}

    public void PopulateWithProviders(CredentialStorage[] storages)
    {
        Finished = false;

        foreach (CredentialStorage storage in storages)
        {
            GameObject childObject = NGUITools.AddChild(TableRoot.gameObject, EntryPrefab);
            childObject.GetComponent<UICredentialStorage>().Initialize(storage);
        }

		// The table lays out the new rows on its next update.
		TableRoot.repositionNow = true;
    }
}
