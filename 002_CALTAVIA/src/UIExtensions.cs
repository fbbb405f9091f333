/*
 * Extension helpers for NGUI layouts and widgets; each add or clear sets repositionNow so the
 * table or grid lays out its children again, and a style is a marker component added to or removed
 * from the widget's object.
 */
using System.Collections;
using UnityEngine;

public static class UIExtensions
{
    public static T AddChildPrefab<T>(this UITable table, GameObject prefab) where T : Component
    {
        table.repositionNow = true;
        // Returns the first T on the new child or its descendants, inactive ones included; null
        // when the prefab has none.
        return NGUITools.AddChild(table.gameObject, prefab).GetComponentInChildren<T>(true);
    }

    public static T AddChildPrefab<T>(this UIGrid grid, GameObject prefab) where T : Component
    {
        grid.repositionNow = true;
        return NGUITools.AddChild(grid.gameObject, prefab).GetComponentInChildren<T>(true);
    }

    public static void ClearContent(this UITable table)
    {
        table.transform.Clear();
        table.repositionNow = true;
    }

    public static void ClearContent(this UIGrid grid)
    {
        grid.transform.Clear();
        grid.repositionNow = true;
    }

    /// <summary>
    /// Repositions again one frame later, once the new children have their sizes.
    /// </summary>
    public static void DelayedReposition(this UITable table)
    {
        // Unity cannot start a coroutine on an inactive object, so an inactive table only gets the
        // flag for its next layout pass.
        if (table.gameObject.activeInHierarchy)
            table.StartCoroutine(RepositionNextFrame(table));
        else
            table.repositionNow = true;
    }

    private static IEnumerator RepositionNextFrame(UITable table)
    {
        yield return null;
        table.Reposition();
    }

    public static void Clear(this Transform transform)
    {
        foreach (Transform child in transform)
            NGUITools.Destroy(child.gameObject);
    }

    public static void ApplyStyle<T>(this UIWidget widget) where T : Component
    {
        widget.gameObject.AddMissingComponent<T>();
    }

    public static void RemoveStyle<T>(this UIWidget widget) where T : Component
    {
        var style = widget.GetComponent<T>();
        if (style != null)
            Object.Destroy(style);
    }

    public static string ToHex(this Color color)
    {
        // Each channel is clamped to 0..1 and scaled; for example, r=1, g=0.5, b=0 gives ff8000,
        // and alpha is left out.
        return string.Format("{0:x2}{1:x2}{2:x2}", Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f),
            Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f), Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f));
    }
}
