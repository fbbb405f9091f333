// Stand-in for NGUI's layout components UITable, UIGrid (on their common UIWidgetContainer) and
// EnvelopContent: they lay their children out from the widgets' plain sizes (width/height, pivot,
// local position), headless. A table with an onCustomSort and no sorting chosen sorts with it, since
// no scene sets its sorting here.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NGUIBounds
{
    public static Rect Of(Transform relativeTo, Transform content)
    {
        bool any = false;
        float xMin = 0f, xMax = 0f, yMin = 0f, yMax = 0f;
        foreach (var w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            var p = relativeTo.InverseTransformPoint(w.transform.position);
            // Width and height are taken unscaled and unrotated. NGUI's relative bounds come from
            // each widget's world corners, so a scaled or rotated child measures differently
            // there.
            float width = w.width, height = w.height;
            float left = p.x - width * PivotX(w.pivot), bottom = p.y - height * PivotY(w.pivot);
            if (!any || left < xMin) xMin = left;
            if (!any || left + width > xMax) xMax = left + width;
            if (!any || bottom < yMin) yMin = bottom;
            if (!any || bottom + height > yMax) yMax = bottom + height;
            any = true;
        }
        return any ? Rect.MinMaxRect(xMin, yMin, xMax, yMax) : new Rect(0f, 0f, 0f, 0f);
    }

    public static float PivotX(UIWidget.Pivot p)
    {
        return p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Left || p == UIWidget.Pivot.BottomLeft ? 0f
            : p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.Right || p == UIWidget.Pivot.BottomRight ? 1f : 0.5f;
    }

    public static float PivotY(UIWidget.Pivot p)
    {
        return p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomRight ? 0f
            : p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.Top || p == UIWidget.Pivot.TopRight ? 1f : 0.5f;
    }
}

// What tables and grids share: the children they lay out and a relayout requested for the next frame.
public abstract class UIWidgetContainer : MonoBehaviour
{
    public bool hideInactive = true;

    protected bool mReposition;

    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    public virtual List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform child in transform)
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        return list;
    }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    public abstract void Reposition();
}

public class UITable : UIWidgetContainer
{
    public delegate void OnReposition();

    public enum Direction { Down, Up }

    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;

    public override List<Transform> GetChildList()
    {
        var list = base.GetChildList();
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        else if (onCustomSort != null && (sorting == Sorting.Custom || sorting == Sorting.None)) list.Sort(onCustomSort);
        return list;
    }

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    public override void Reposition()
    {
        mReposition = false;
        var children = GetChildList();
        int cols = columns > 0 ? columns : children.Count;
        int rows = cols == 0 ? 0 : (children.Count + cols - 1) / cols;
        var bounds = new Rect[children.Count];
        var colWidth = new float[Math.Max(cols, 1)];
        var rowHeight = new float[Math.Max(rows, 1)];
        for (int i = 0; i < children.Count; i++)
        {
            bounds[i] = NGUIBounds.Of(children[i], children[i]);
            colWidth[i % cols] = Math.Max(colWidth[i % cols], bounds[i].width);
            rowHeight[i / cols] = Math.Max(rowHeight[i / cols], bounds[i].height);
        }
        float y = 0f;
        for (int row = 0, i = 0; row < rows; row++)
        {
            float x = 0f;
            for (int col = 0; col < cols && i < children.Count; col++, i++)
            {
                var b = bounds[i];
                var pos = children[i].localPosition;
                pos.x = x + padding.x - b.xMin;
                pos.y = direction == Direction.Down ? -(y + padding.y) - b.yMax : y + padding.y - b.yMin;
                children[i].localPosition = pos;
                x += colWidth[col] + padding.x * 2f;
            }
            y += rowHeight[row] + padding.y * 2f;
        }
        if (onReposition != null) onReposition();
    }
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    protected virtual void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    public override void Reposition()
    {
        mReposition = false;
        var children = GetChildList();
        for (int i = 0; i < children.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            var pos = children[i].localPosition;
            if (arrangement == Arrangement.Horizontal)
            {
                pos.x = cellWidth * cell;
                pos.y = -cellHeight * line;
            }
            else
            {
                pos.x = cellWidth * line;
                pos.y = -cellHeight * cell;
            }
            children[i].localPosition = pos;
        }
    }
}

public class EnvelopContent : MonoBehaviour
{
    public Transform targetRoot;
    public int padLeft;
    public int padRight;
    public int padBottom;
    public int padTop;

    private void Start()
    {
        Execute();
    }

    public void Execute()
    {
        var widget = GetComponent<UIWidget>();
        if (targetRoot == null || targetRoot == transform || widget == null) return;
        var b = NGUIBounds.Of(transform.parent != null ? transform.parent : transform, targetRoot);
        float xMin = b.xMin - padLeft, xMax = b.xMax + padRight, yMin = b.yMin - padBottom, yMax = b.yMax + padTop;
        widget.SetDimensions(Mathf.RoundToInt(xMax - xMin), Mathf.RoundToInt(yMax - yMin));
        transform.localPosition = new Vector3(xMin + (xMax - xMin) * NGUIBounds.PivotX(widget.pivot),
            yMin + (yMax - yMin) * NGUIBounds.PivotY(widget.pivot), transform.localPosition.z);
    }
}
