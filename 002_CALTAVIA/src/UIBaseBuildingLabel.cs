/*
 * Drives a floating building label: SetText fills in the name, the level and the dispatched
 * marker. Select plays the tween forward, and Deselect plays it backward and, unless told not to,
 * destroys the object 1.5 seconds later.
 */
using UnityEngine;

public class UIBaseBuildingLabel : MonoBehaviour {
    public UILabel Label;
    public UILabel LabelLevel;
    public UILabel LabelDispatched;
    public UITweenGroup Tween;


    private Color DefaultColor;


    void Start() {
        DefaultColor = Label.color;
    }

    void OnSpawned() {
        // Moves each newly spawned label to a fixed point far from the origin.
        transform.position = new Vector3(-1000, 1000, 1000);
    }

    void OnDespawned() {
    }

    public void SetText(string text, string level, bool dispatched = false) {
        Label.text = text;
        LabelLevel.text = level;
        LabelDispatched.enabled = dispatched;
    }

    public void Select() {
        Tween.Play();
    }

    public void Deselect(bool destroy = true) {
        DisableLogging.Logger.Log("DESELECT BASEBUILDINGLABEL: " + gameObject.name);
        Tween.PlayReverse();
        if (destroy) {
            // The delay gives the reverse tween time to play before the object goes. If the object
            // is destroyed first, OnDestroy cancels this pending call.
            Invoke("DestroyDelayed", 1.5f);
        }
    }
    void DestroyDelayed() {
        NGUITools.Destroy(gameObject);
    }

    void OnDestroy() {
        CancelInvoke();
    }


    public void Hide() {
    }
}
