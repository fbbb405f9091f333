/*
 * Shows one active hero skill as a sprite with a countdown label that refreshes every half second
 * until the skill expires, and shows the skill's localized description as a tooltip when clicked.
 */
using DisableLogging;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIActiveSkillEntry : MonoBehaviour
{
    public string Key;
    public UILabel TimeLeftLabel;
    public long ExpiresMs;
    private UISprite Sprite;

    public int SecondsLeft
    {
        get
        {
            // Integer division truncates toward zero: 1,500 ms left gives 1, and -500 ms still
            // gives 0, so OnTick keeps showing 0 until the skill is a full second past expiry.
            return (int)((ExpiresMs - GameApi.Instance.GetServerTime()) / 1000);
        }
    }

    public UIActiveSkillEntry SetSkill(ActiveSkill skill)
    {
        Key = skill.Key;
        ExpiresMs = skill.Active;
        Sprite = GetComponent<UISprite>();
        if (Sprite != null && Key != null)
        {

            Sprite.spriteName = UIActiveSkillSlot.GetSpriteName(Key);

            // A non-positive expiry hides the label and starts no ticking.
            if (ExpiresMs > 0)
            {
                TimeLeftLabel.gameObject.SetActive(true);
                InvokeRepeating("OnTick", 0.5f, 0.5f);
            }
            else
            {
                TimeLeftLabel.gameObject.SetActive(false);
            }
        }

        return this;
    }

    void OnTick()
    {
        int duration = SecondsLeft;
        if (duration >= 0)
        {
            TimeLeftLabel.text = NumberFormatter.Duration(duration, false, false);
        }
        else
        {
            NGUITools.Destroy(this);
        }
    }

    void OnClick()
    {
        
        ModifierEntry[] prop = GameApi.Instance.GetActiveSkillProperties(Key, true);
        string desc = GarnetecLocalization.GetFormattedValue("heroskills." + Key + "_desc", prop);
        UICustomTooltip.Instance.Show(desc, transform, "transparent", false);
    }
}
