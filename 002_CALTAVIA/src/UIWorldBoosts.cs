/// <summary>
/// When the view is shown, rebuilds a label that lists each current server effect group. Each group
/// gets its title wrapped in an NGUI color tag, then one line per modifier with its formatted value
/// and localized name.
/// </summary>
public class UIWorldBoosts : UnityEngine.MonoBehaviour
{
    public UILabel LabelBoosts;
    private void OnViewShow()
    {
        string text = string.Empty;
        foreach (var evs in GameApi.Instance.CurrentServerEffects)
        {
            text += string.Format("[C9170A]{0}[-] \n", evs.DisplayTitle);
            foreach (var effect in evs.Effects)
            {
                text += NumberFormatter.GetStringForModifierValue(effect.Key, effect.Value) + " ";
                text += GarnetecLocalization.GetFormattedValue(effect.Key) + "\n";
            }
        }
        this.LabelBoosts.text = text;
    }
}
