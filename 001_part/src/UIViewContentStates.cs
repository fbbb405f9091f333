/*
 * Slides a row of widget states so that the active one eases to the center and fades in. States
 * with a lower index drift toward the left offset and those with a higher index toward the right,
 * fading out.
 */
using UnityEngine;

public class UIViewContentStates : MonoBehaviour {

    public UIWidget[] States;

    public int ActiveState;

    public Vector3 InactiveOffsetRight = new Vector3(1000f, 0f, 0f);

    public Vector3 InactiveOffsetLeft = new Vector3(-1000f, 0f, 0f);

    private void Update() {
        for (int i = 0; i < this.States.Length; i++) {
            UIWidget state = this.States[i];
            if (this.ActiveState == i) {
                // Each frame covers a fixed fraction of the remaining distance, 10 × deltaTime. At
                // 60 fps that is about 0.17 of the remaining distance, so the motion slows as it
                // nears the target and never quite lands exactly on it.
                state.transform.localPosition = Vector3.Lerp(state.transform.localPosition, Vector3.zero, 10f * Time.deltaTime);
                state.alpha = Mathf.Lerp(state.alpha, 1, 10f * Time.deltaTime);
            } else if (i > this.ActiveState) {
                state.transform.localPosition = Vector3.Lerp(state.transform.localPosition, this.InactiveOffsetRight, 10f * Time.deltaTime);
                state.alpha = Mathf.Lerp(state.alpha, 0.0f, 10f * Time.deltaTime);
            } else if (i < this.ActiveState) {
                state.transform.localPosition = Vector3.Lerp(state.transform.localPosition, this.InactiveOffsetLeft, 10f * Time.deltaTime);
                state.alpha = Mathf.Lerp(state.alpha, 0.0f, 10f * Time.deltaTime);
            }
        }
    }
}
