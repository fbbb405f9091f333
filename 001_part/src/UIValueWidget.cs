/*
 * Shows a labeled value change as a before value, an arrow and an after value, or collapses it
 * into a single value label.
 */
using UnityEngine;

public class UIValueWidget : MonoBehaviour {

    #region public_variables
    public UILabel TextLabel;
    public UILabel TextBefore;
    public UILabel TextAfter;
    public UILabel TextSingle;
    public UISprite ArrowSprite;
    #endregion

    public void Initialize(string text, string valueBefore, string valueAfter, bool isFirst, bool isLast) {
        this.TextLabel.text = text;
        this.TextBefore.text = valueBefore;
        this.TextAfter.text = valueAfter;

        // Only isLast selects single mode. When isFirst is also set, the branch below still fills
        // the single label with the after value and its color.
        bool single = isLast;

        this.TextBefore.gameObject.SetActive(!single);
        this.TextAfter.gameObject.SetActive(!single);
        this.ArrowSprite.gameObject.SetActive(!single);
        this.TextSingle.gameObject.SetActive(single);

        if (isFirst) {
            this.TextSingle.text = valueAfter;
            this.TextSingle.color = this.TextAfter.color;
        } else if (isLast) {
            this.TextSingle.text = valueBefore;
            this.TextSingle.color = this.TextBefore.color;
        }
    }
}
