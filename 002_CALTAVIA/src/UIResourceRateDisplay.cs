/*
 * Polls one rate of one resource every frame and passes it to the inherited colored label only
 * when the whole-number value changes. ForceRefresh clears the cache so the next frame redraws the
 * value even if it is unchanged.
 */
using CALTAVIA.Network.Messages;
using UnityEngine;

/// <summary>
/// Display a resource rate.
/// </summary>
public class UIResourceRateDisplay : UIColoredResourceLabel
{
    public ResourceType InfoType;
    public RateDisplayMode Mode;
    public bool BoostIncludesVip;
    private int? CachedValue;

   

    /// <summary>
    /// Display resource rates
    /// </summary>
    void Update()
    {
        int value = 0;

        // Each mode reads a different field of the same ResourceInfo and truncates it to int; a
        // mode without a case leaves the value at 0.
        switch (Mode)
        {
            case RateDisplayMode.All:
                GameApi.ResourceInfo fullInfo = GameApi.Instance.GetResourceInfoByType(InfoType);
                value = (int)fullInfo.Rate;
                break;

            case RateDisplayMode.Base:
                GameApi.ResourceInfo baseInfo = GameApi.Instance.GetResourceInfoByType(InfoType);
                value = (int)baseInfo.BaseRate;
                break;

            case RateDisplayMode.Boost:
                GameApi.ResourceInfo boostInfo = GameApi.Instance.GetResourceInfoByType(InfoType);
                value = (int)boostInfo.BoostRate;
                break;

            case RateDisplayMode.Hero:
                GameApi.ResourceInfo heroInfo = GameApi.Instance.GetResourceInfoByType(InfoType);
                value = (int)heroInfo.HeroRate;
                break;

            case RateDisplayMode.Research:
                GameApi.ResourceInfo researchInfo = GameApi.Instance.GetResourceInfoByType(InfoType);
                value = (int)researchInfo.ResearchRate;
                break;

            case RateDisplayMode.Upkeep:
                // Upkeep is shown negated, so an upkeep of 120 appears as -120.
                int upkeepMultiplier = -1;
                GameApi.ResourceInfo upkeepInfo = GameApi.Instance.GetResourceInfoByType(InfoType);
                value = upkeepMultiplier * (int)upkeepInfo.Upkeep;
                break;
            case RateDisplayMode.AllWithoutUpkeep:
                GameApi.ResourceInfo fullInfoWoUpkeep = GameApi.Instance.GetResourceInfoByType(InfoType);
                value = (int)fullInfoWoUpkeep.RateWithoutUpkeep;
                break;
        }

        // A null cache compares unequal to any int, so the first frame and the first frame after
        // ForceRefresh always call SetValue.
        if (CachedValue != value || CachedValue == null)
        {
            CachedValue = value;
            SetValue(value, string.Empty);
        }
    }

    // light weight function to be called when user buys items affecting rates
    public void ForceRefresh()
    {
        CachedValue = null;
    }
}
