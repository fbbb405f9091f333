/*
 * Fills one highscore row from a HighScoreRecord: name, alliance, power, rank number, a per-rank
 * colour and sprite, a rank-change arrow with delta text, an endgame marker and a diplomacy emoji.
 * Event entries are first converted to a HighScoreRecord and then take the same path. Initialize
 * is virtual so subclasses can add fields after the base row is filled. The record is kept in
 * CurrentEntry so ShowMemberDetail can open that player's menu later.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIHighscoreEntry : MonoBehaviour {
	public UILabel NameLabel;
    public UILabel AllianceLabel;
    public UILabel PowerLabel;
    public UILabel RankLabel;
	public UISprite RankBackground;
	public UISprite SpriteBackground;
	public UISprite EndgameSprite;
	
	public FFEmoji DiplomacyEmoji;
	
	public string BackgroundSpriteName;
	public Color[] OverwriterRankColors;
	public string[] OverwriteRankSpriteNames;
    public HighScoreRecord CurrentEntry;
    public GameObject IndicatorUp;
    public GameObject IndicatorDown;
    public GameObject IndicatorNeutral;
    public GameObject[] DisableWhenEventEntry;
    public UILabel DeltaLabel;

	public UISprite OnMouseDownSprite;

    /// <summary>
    /// Ranks are 1-based and expected to be at least 1; ranks past the array reuse the last entry,
    /// so with 3 colours rank 2 gives index 1 and rank 7 gives index 2.
    /// </summary>
    private Color GetRankColor(int rank)
    {
        if (OverwriterRankColors.Length >= rank)
        {
            return OverwriterRankColors[rank - 1];
        }
		
		return OverwriterRankColors[OverwriterRankColors.Length - 1];
    }

    private string GetRankSpriteName(int rank)
    {
        if (OverwriteRankSpriteNames.Length >= rank)
        {
            return OverwriteRankSpriteNames[rank - 1];
        }
		
        return OverwriteRankSpriteNames[OverwriteRankSpriteNames.Length - 1];
    }

    /// <summary>
    /// Only ranks 1 to 3 get a shadow.
    /// </summary>
    private UILabel.Effect GetRankLabelEffect(int rank)
    {
        if (rank < 4)
        {
            return UILabel.Effect.Shadow;
        }

        return UILabel.Effect.None;
    }
	
	public virtual void Initialize(HighScoreRecord entry)
	{
        this.CurrentEntry = entry;

        // The gold style is removed for every other player so that a reused row does not keep it
        // from an earlier player.
        if (this.NameLabel != null && !string.IsNullOrEmpty(entry.PlayerName))
        {
            this.NameLabel.text = entry.PlayerName;
            if (entry.PlayerId == GameApi.Instance.TheDonId)
            {
                NameLabel.ApplyStyle<FFLabelGoldFx>();
            }
            else
            {
                NameLabel.RemoveStyle<FFLabelGoldFx>();
            }
        }

        AllianceLabel.text = entry.AllianceName;
        PowerLabel.text = NumberFormatter.Number(entry.Power);
        name = entry.Position.ToString();
        RankLabel.text = entry.Position.ToString();

        // White at 40% alpha is the colour of the shadow that ranks 1 to 3 get.
        RankLabel.effectColor = new Color(1, 1, 1, 0.4f);
        RankLabel.effectStyle = GetRankLabelEffect(entry.Position);

        RankBackground.color = GetRankColor(entry.Position);
        RankBackground.spriteName = GetRankSpriteName(entry.Position);
        // All three arrows are cleared first so that at most one ends up active.
        this.IndicatorUp.SetActive(false);
        this.IndicatorDown.SetActive(false);
        this.IndicatorNeutral.SetActive(false);
        // Event rows hide their listed objects and show no delta. A LastPosition of 0 or less
        // counts as no previous rank. Moving from 8 to 5 shows up "+3", and from 5 to 8 shows down
        // "-3", where the minus sign comes from the negative difference.
        if (entry.EventEntry)
        {
            DeltaLabel.text = string.Empty;
            foreach (var item in DisableWhenEventEntry)
            {
                item.SetActive(false);
            }
        }
        else if (entry.LastPosition <= 0) {
            this.IndicatorNeutral.SetActive(true);
            DeltaLabel.text = "-";
        }
        else if (entry.LastPosition > entry.Position)
        {
            this.IndicatorUp.SetActive(true);
            DeltaLabel.text = string.Format("+{0}", entry.LastPosition - entry.Position);
        }
        else if (entry.LastPosition < entry.Position)
        {
            this.IndicatorDown.SetActive(true);
            DeltaLabel.text = string.Format("{0}", entry.LastPosition - entry.Position);
        }
        else
        {
            this.IndicatorNeutral.SetActive(true);
            DeltaLabel.text = "-";
        }

        // The marker is shown only when the row's alliance occupies the "goal_1" endgame goal.
        EndgameSprite.gameObject.SetActive(GameApi.Instance.OccupiesEndgameGoal("goal_1", entry.AllianceId));
		{
		    string emoji = GameApi.Instance.GetDiplomacyStatusEmoji(entry.AllianceId);
		    DiplomacyEmoji.Emoji = emoji;
		    // An empty emoji string hides the emoji. Layout then repositions the icon grid, which
		    // needs a UILabelWithIcons on this same GameObject.
		    DiplomacyEmoji.gameObject.SetActive(emoji != string.Empty);
		    GetComponent<UILabelWithIcons>().Layout();
		}
	}

	public void MouseOver()
	{
		OnMouseDownSprite.enabled = true;
	}
    
	public void MouseExit()
	{
		OnMouseDownSprite.enabled = false;
	}
	
	public virtual void Initialize(GameEventHighscoreEntry entry)
	{
		this.Initialize(HighScoreRecord.ConvertFromEventEntry(entry));
	}

	public void ShowMemberDetail()
	{
        UIViewManager.Instance.ShowUserInteractionMenu(CurrentEntry.PlayerId, CurrentEntry.PlayerName, true, CurrentEntry.AllianceId, 0);
	}
}
