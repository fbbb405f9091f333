/*
 * Tab content that shows either the no-alliance object or the in-alliance object, based on whether
 * GameApi.Instance.Alliance is set. It refreshes when the tab manager sends OnShowContent and
 * whenever GameApi reports an alliance status change. Showing the alliance side also clears the
 * static new-chat-message counter.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using DisableLogging;

public class UITabContentAllianceSwitch : MonoBehaviour
{
	public GameObject NoAlliance;
	public GameObject InAlliance;
	
	// Use this for initialization
	void Start () {

        // GameApi.Instance must exist by Start; the handler is removed in OnDestroy.
        GameApi.Instance.OnAllianceStatusChange += HandleOnAllianceStatusChange;
	}
	
	private void OnDestroy()
	{
        GameApi.Instance.OnAllianceStatusChange -= HandleOnAllianceStatusChange;
	}

    private void HandleOnAllianceStatusChange(AllianceStatus status)
    {
        // The status argument is ignored; the state is re-read from GameApi.Instance.Alliance.
        OnShowContent();
    }
	
	private void OnShowContent()
	{
		if (GameApi.Instance.Alliance != null)
		{
			NoAlliance.SetActive(false);
			InAlliance.SetActive(true);
			
			// Viewing the alliance content counts as reading its chat, so the counter is cleared.
			if (UIMessagingToggleButton.NewMessages > 0)
			{
				Logger.Log("Reset new chat message count");
                UIMessagingToggleButton.NewMessages = 0;
			}
		}
		else
		{
			NoAlliance.SetActive(true);
			InAlliance.SetActive(false);
		}
	}
}
