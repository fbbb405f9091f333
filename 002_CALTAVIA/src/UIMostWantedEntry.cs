/*
 * One most-wanted row: portrait, name with respect, coordinates, bounty and points, plus an
 * optional colored rank.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;

public class UIMostWantedEntry : MonoBehaviour
{
    public UISprite Sprite;

    public UILabel NameRespectLabel;

    public UILabel CoordsLabel;

    public UILabel BountyLabel;

    public UILabel BountyPointsLabel;

    public GameObject RankObject;
    public UILabel RankLabel;

    public Color[] OverwriterRankColors;
        
    private MostWantedList.MostWantedEntry CurrentEntry;

    public void Initialize(MostWantedList.MostWantedEntry entry, int pos=-1)
    {
        CurrentEntry = entry;
        Sprite.spriteName = UIHeroPortrait.GetSpriteName(entry.Portrait);
        NameRespectLabel.text = string.Format("{0}\n{1}", entry.Name, GarnetecLocalization.GetFormattedValue("ui.info_respect", NumberFormatter.Number(entry.Power)));
        CoordsLabel.text = string.Format("X: {0} Y: {1}", entry.X, entry.Y);
        BountyLabel.text = GarnetecLocalization.GetFormattedValue("ui.bounty_value", NumberFormatter.Currency(entry.BountyTypeAll));
        BountyPointsLabel.text = GarnetecLocalization.GetFormattedValue("ui.bounty_points", NumberFormatter.Number(entry.WantedPoints));

        // A position of -1, the default, hides the rank object.
        if (pos == -1)
        {
            RankObject.SetActive(false);
        }
        else
        {
            RankLabel.text = string.Format("{0}.", pos);
            RankLabel.color = GetRankColor(pos);
        }
    }

    /// <summary>
    /// Ranks up to the array length use their own color, and higher ranks reuse the last one. With
    /// 3 colors, rank 2 gets index 1 and rank 7 gets index 2.
    /// </summary>
    private Color GetRankColor(int rank)
    {
        if (OverwriterRankColors.Length >= rank)
        {
            return OverwriterRankColors[rank - 1];
        }
        else
        {
            return OverwriterRankColors[OverwriterRankColors.Length - 1];
        }
    }

    /// <summary>
    /// Moves the map to the coordinates stored by Initialize.
    /// </summary>
    public void JumpToCoords()
    {
        UIViewManager.Instance.JumpToCoordinates(CurrentEntry.X, CurrentEntry.Y, true, true);
    }
}
