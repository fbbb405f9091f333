using UnityEngine;

/// <summary>
/// Resource info for population (first resource). Shows rate, base rate, hero rate, research rate. 
/// </summary>
public class UIResourceInfoType1 : MonoBehaviour
{
    public UIColoredResourceLabel LabelPerHour;
    public UIColoredResourceLabel LabelBaseIncome;
    public UIColoredResourceLabel LabelHeroBonus;
    public UIColoredResourceLabel LabelResearchBonus;
    public UIColoredResourceLabel LabelBoosterBonus;
    public UIColoredResourceLabel LabelOut;

    private void OnShowInfo()
    {
        // Only the total rate is filled; the per-source labels are left to other components.
        LabelPerHour.SetValue(Mathf.FloorToInt(GameApi.Instance.ResourceType1.Rate), string.Empty);
    }


}
