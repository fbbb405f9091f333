/*
 * Shown views are tracked in a static list, oldest first, and each touched panel's own depth is
 * saved in a static map; every change recomputes all depths from those saved values, so repeated
 * calls never stack offsets on top of each other.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the panels of shown views above the rest: the view shown last is drawn on top, and a
/// hidden view gets its panels' own depths back.
/// </summary>
public static class UIDynamicContentOrder
{
    /// <summary>
    /// Layer offset per view; for example, a panel with own depth 5 in the second shown view gets
    /// depth 205.
    /// </summary>
    private const int DepthStep = 100;

    private static readonly List<UIView> ForegroundViews = new List<UIView>();
    private static readonly Dictionary<UIPanel, int> BaseDepths = new Dictionary<UIPanel, int>();

    public static void SendToForeground(UIView view)
    {
        // Removing first moves an already shown view to the end, so it takes the top layer without
        // a duplicate entry.
        ForegroundViews.Remove(view);
        ForegroundViews.Add(view);
        UpdateDepths();
    }

    public static void SendToBackground(UIView view)
    {
        ForegroundViews.Remove(view);
        foreach (var panel in view.GetComponentsInChildren<UIPanel>(true))
        {
            int depth;
            if (BaseDepths.TryGetValue(panel, out depth))
            {
                // Restores the saved own depth and forgets it, so a later show saves it afresh.
                panel.depth = depth;
                BaseDepths.Remove(panel);
            }
        }
        UpdateDepths();
    }

    private static void UpdateDepths()
    {
        // Destroyed views and panels compare equal to null in Unity and are dropped here.
        ForegroundViews.RemoveAll(view => view == null);
        foreach (var panel in BaseDepths.Keys.Where(panel => panel == null).ToList())
            BaseDepths.Remove(panel);

        for (int i = 0; i < ForegroundViews.Count; i++)
        {
            foreach (var panel in ForegroundViews[i].GetComponentsInChildren<UIPanel>(true))
            {
                if (!BaseDepths.ContainsKey(panel))
                    BaseDepths[panel] = panel.depth;
                panel.depth = BaseDepths[panel] + (i + 1) * DepthStep;
            }
        }
    }
}
