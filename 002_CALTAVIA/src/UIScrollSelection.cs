/*
 * Relays NGUI's center-on-child event: it notifies the centered object and then raises
 * OnNewItemSelected for listeners.
 */
using UnityEngine;

public class UIScrollSelection : MonoBehaviour
{
    public UICenterOnChild CenterScript;

    public delegate void OnNewItemSelectedHandler(GameObject obj);
    public event OnNewItemSelectedHandler OnNewItemSelected;

    void Start()
    {
        CenterScript.onCenter += OnObjectCentered;
    }

    void OnDestroy()
    {
        CenterScript.onCenter -= OnObjectCentered;
    }

    void OnObjectCentered(GameObject centeredObject)
    {
        // Any receiver named OnPreselected on the centered object runs. Objects without one raise
        // no error.
        centeredObject.SendMessage("OnPreselected", SendMessageOptions.DontRequireReceiver);

        if (OnNewItemSelected != null)
            OnNewItemSelected(centeredObject);
    }
}
