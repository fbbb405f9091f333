/*
 * Fills one table row with a level number and up to four column texts, and can highlight the row.
 * Unused trailing columns default to empty strings, so a row with fewer columns shows blank labels
 * rather than stale text.
 */
using UnityEngine;

public class UISpecialTableRow : MonoBehaviour {
    public UILabel Level;
    public UILabel Column1;
    public UILabel Column2;
    public UILabel Column3;
    public UILabel Column4;
    public Color CurrentLevelColor;

    public void Initialize(int level, bool isCurrentLevel, string column1, string column2 = "", string column3 = "", string column4 = "") {
        this.Level.text = level.ToString();
        this.Column1.text = column1;
        this.Column2.text = column2;
        this.Column3.text = column3;
        this.Column4.text = column4;

        // Colors change only for the current level. Other rows keep whatever label colors they
        // already have.
        if (isCurrentLevel) {
            this.Level.color = this.CurrentLevelColor;
            this.Column1.color = this.CurrentLevelColor;
            this.Column2.color = this.CurrentLevelColor;
            this.Column3.color = this.CurrentLevelColor;
            this.Column4.color = this.CurrentLevelColor;
        }
    }
}
