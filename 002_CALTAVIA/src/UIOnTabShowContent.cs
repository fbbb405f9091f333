/*
 * Forwards tab content events to a receiver, tagged with this tab's Id; receivers without a
 * handler are ignored.
 */
using UnityEngine;

public class UIOnTabShowContent : MonoBehaviour
{
    public string Id;

    public GameObject Receiver;

    public void OnShowContent()
    {
		Receiver.SendMessage("OnTabShowContent", Id, SendMessageOptions.DontRequireReceiver);
    }

    public void OnDidShowContent()
    {
        Receiver.SendMessage("OnTabDidShowContent", Id, SendMessageOptions.DontRequireReceiver);
    }
}
