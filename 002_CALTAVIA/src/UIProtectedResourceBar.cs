/*
 * Shows one resource's stored amount against its protected amount, both as "amount / protected"
 * text and as a fill bar. It refreshes once at Start and again on every resource snapshot.
 */
using CALTAVIA.Network.Messages;
using UnityEngine;

public class UIProtectedResourceBar : MonoBehaviour
{
    public ResourceType WatchedResource;
    public UILabel Label;
    public UISprite ProgressBar;

    private void Start()
    {
        this.UpdateWidget();
        GameApi.Instance.OnResourceSnapshot += new GameApi.ResourceSnapshotHandler(this.OnResourceSnapshot);
    }

    private void OnDestroy() => GameApi.Instance.OnResourceSnapshot -= new GameApi.ResourceSnapshotHandler(this.OnResourceSnapshot);

    private void OnResourceSnapshot(GameApi.ResourceSnapshotData snapshot) => this.UpdateWidget();

    private void UpdateWidget()
    {
        long amount = GameApi.Instance.ResourceCountByType(this.WatchedResource);
        long protectedAmount = 0;
        // act_cooldown marks "no protection type". Resource types other than TYPE_1 to TYPE_4 keep
        // this marker and show a protected amount of 0.
        ModifierType type = ModifierType.act_cooldown;
        switch (this.WatchedResource)
        {
            case ResourceType.TYPE_1:
                type = ModifierType.type1Protection;
                break;
            case ResourceType.TYPE_2:
                type = ModifierType.type2Protection;
                break;
            case ResourceType.TYPE_3:
                type = ModifierType.type3Protection;
                break;
            case ResourceType.TYPE_4:
                type = ModifierType.type4Protection;
                break;
        }
        if (type != ModifierType.act_cooldown)
            protectedAmount = (long)(int)(GameApi.Instance.Modifiers.GetModifier(type) + GameApi.Instance.GetActiveSkillProtectedResourceAmount(type));
        this.Label.text = string.Format("{0} / {1}", (object)NumberFormatter.Currency(amount), (object)NumberFormatter.Currency(protectedAmount));
        // Fill is amount over protected amount; 500 of 1000 fills half the bar.
        this.ProgressBar.fillAmount = (float)((double)amount / (double)protectedAmount);
    }
}
