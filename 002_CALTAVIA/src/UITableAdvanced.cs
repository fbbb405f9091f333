/*
 * UITable variant that colours rows alternately after each reposition and toggles a placeholder
 * when the table has no children. When a reposition is pending, LateUpdate starts a coroutine. The
 * coroutine repositions at the end of two consecutive frames, so newly drawn rows have their size.
 * It then updates the placeholder and disables the component. OnEnable re-arms it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UITableAdvanced : UITable
{
    public Color RowColor1;
    public Color RowColor2;
    public GameObject EnableOnZeroItems;
    private int CurrentCount = 0;

    private void OnEnable()
    {
        // Each enable queues a reposition, which LateUpdate then picks up.
        this.mReposition = true;
    }

    [ContextMenu("Execute")]
    public override void Reposition()
    {
        base.Reposition();

        // The colour flips only for rows that are coloured. Rows with UIIgnoreRowColor or without
        // a UISprite do not break the pattern. Example: rows A, B (ignored), C get RowColor1 and
        // RowColor2 for A and C.
        bool c1 = true;
        CurrentCount = 0;

        foreach (Transform t in GetChildList())
        {
            CurrentCount++;

            if (t.GetComponent<UIIgnoreRowColor>() == null)
            {
                if (t.GetComponent<UISprite>() != null)
                {
                    t.GetComponent<UISprite>().color = (c1 == false ? RowColor2 : RowColor1);
                    c1 = !c1;
                }
            }
        }
    }

    /// <summary>
    /// Immediately reposition the children, if the sort is set to update every frame.
    /// </summary>

    protected override void LateUpdate()
    {
        if (mReposition)
        {
            // Starts the coroutine on every LateUpdate in which mReposition is set.
            StartCoroutine(QueueReposition());
        }
    }

    /// <summary>
    /// Queue the position after a 1 frame delay to allow new UI-drawer to draw height
    /// </summary>
    /// <returns></returns>
    IEnumerator QueueReposition()
    {
        yield return new WaitForEndOfFrame();
        Reposition();
        yield return new WaitForEndOfFrame();
        Reposition();

        if (EnableOnZeroItems != null)
        {
            // Uses transform.childCount, so every direct child counts, coloured or not.
            if (transform.childCount <= 0)
            {
                EnableOnZeroItems.SetActive(true);
            }
            else if (transform.childCount > 0)
            {
                EnableOnZeroItems.SetActive(false);
            }
        }
        // Stops LateUpdate until the next OnEnable.
        enabled = false;
    }
}
