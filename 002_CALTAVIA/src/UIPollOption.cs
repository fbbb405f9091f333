/*
 * Draws one poll option row. While voting is open it shows a checkbox; otherwise it shows a fill
 * bar and a rounded percentage, and the bar is tinted when the option is the winner. Backing
 * fields hold the state, so values set before Start are applied when Start runs SetState. Clicks
 * are passed to ClickListener along with this row's Index.
 */
using System;
using UnityEngine;

public class UIPollOption : MonoBehaviour
{
    private float _Value;
    private string _Text;
    private bool _Winner;
    private bool _Votable;
    private bool _Checked;
    public GameObject CheckBox;
    public GameObject CheckMark;
    public UILabel PercentLabel;
    public UILabel OptionLabel;
    public UISprite FillSprite;
    public Color DefaultColor;
    public Color WinnerColor;
    [NonSerialized]
    public int Index;

    /// <summary>
    /// Starts as an empty lambda so that OnClick can invoke it without a null check.
    /// </summary>
    public event Action<int> ClickListener = index => { };

    public float Value
    {
        get => this._Value;
        set
        {
            // Unchanged values are skipped. While the row is votable, only the stored value
            // changes, and SetState applies it once voting closes.
            if ((double)this._Value == (double)value)
                return;
            this._Value = value;
            if (this._Votable)
                return;
            this.FillSprite.fillAmount = this._Value;
            // Rounds away from zero: 0.125 becomes 12.5, shown as 13%.
            this.PercentLabel.text = Math.Round((double)(this.Value * 100f), MidpointRounding.AwayFromZero).ToString() + "%";
        }
    }

    public string LabelText
    {
        get => this.OptionLabel.text;
        set
        {
            // Cached so that Start can write it to the label again. The label is written now only
            // if it is assigned.
            this._Text = value;
            if (!((UnityEngine.Object)this.OptionLabel != (UnityEngine.Object)null))
                return;
            this.OptionLabel.text = value;
        }
    }

    public bool IsWinner
    {
        get => this._Winner;
        set
        {
            if (this._Winner == value)
                return;
            this._Winner = value;
            this.FillSprite.color = !value ? this.DefaultColor : this.WinnerColor;
        }
    }

    public bool Votable
    {
        get => this._Votable;
        set
        {
            if (this._Votable == value)
                return;
            if (value)
            {
                this._Votable = value;
                // When CheckBox is unassigned, SetState is skipped here; Start calls it later.
                if (!((UnityEngine.Object)this.CheckBox != (UnityEngine.Object)null))
                    return;
                this.SetState();
            }
            else
            {
                this._Votable = value;
                if (!((UnityEngine.Object)this.CheckBox != (UnityEngine.Object)null))
                    return;
                this.SetState();
            }
        }
    }

    public bool Checked
    {
        get => this._Checked;
        set
        {
            this._Checked = value;
            this.CheckMark.SetActive(value);
        }
    }

    private void SetState()
    {
        // A votable row hides the percent and empties the fill. A closed row shows the stored
        // value as both fill and percent text.
        if (this._Votable)
        {
            this.CheckBox.SetActive(true);
            this.PercentLabel.gameObject.SetActive(false);
            this.FillSprite.fillAmount = 0.0f;
        }
        else
        {
            this.CheckBox.SetActive(false);
            this.PercentLabel.gameObject.SetActive(true);
            this.FillSprite.fillAmount = this._Value;
            this.PercentLabel.text = Math.Round((double)(this.Value * 100f), MidpointRounding.AwayFromZero).ToString() + "%";
        }
    }

    private void Start()
    {
        this.SetState();
        this.OptionLabel.text = this._Text;
    }

    public void OnClick()
    {
        DisableLogging.Logger.Log("Click option " + this.Index);
        this.ClickListener(this.Index);
    }
}
