/*
 * Drives two fill sprites from one 0–1 value. Because the class runs in edit mode, changes to the
 * value show without entering play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIStarBar : MonoBehaviour {

    [Range(0f, 1f)]
    public float Value;
    public UISprite PreciseBar;
    public UISprite FullStarsBar;

    private void Update() {
        if (this.PreciseBar != null && this.FullStarsBar != null) {
            this.PreciseBar.fillAmount = this.Value;
            // Rounds down to whole fifths. For example, 0.73 × 5 = 3.65, which floors to 3, giving
            // a fill of 0.6.
            this.FullStarsBar.fillAmount = (float)Mathf.FloorToInt(this.Value * 5f) / 5f;
        }
    }
}
