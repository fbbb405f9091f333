using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

//Behaviour that shows/hides the gold trophy icon - depending on whether the given endgame goal is occupied by the given alliance
public class UIEndgameGoalTrophyAware : MonoBehaviour
{
    public int MarginDefault;
    public int MarginHasGoal;

    public UILabel Label;
    public UISprite Sprite;

    /// <summary>
    /// The label moves to MarginHasGoal when the trophy is shown, and back to MarginDefault when it
    /// is hidden.
    /// </summary>
    public void UpdateState(string key, long allianceId)
    {
        if (GameApi.Instance.OccupiesEndgameGoal(key, allianceId))
        {
            Sprite.gameObject.SetActive(true);
            Label.leftAnchor.absolute = MarginHasGoal;
        }
        else
        {
            Sprite.gameObject.SetActive(false);
            Label.leftAnchor.absolute = MarginDefault;
        }
    }

}
