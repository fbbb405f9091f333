/*
 * Shows one timed notification. Start plays the show tween, schedules the reverse tween after
 * TweenTime plus ShowSeconds, and destroys the object one TweenTime later. Content must be set
 * before Start. A single entry uses one label. Otherwise each key becomes a label in the table,
 * and the widget height is set from the number of rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINotificationPopup : MonoBehaviour {

    public GameObject LabelPrefab;
    public float ShowSeconds;
    public float TweenTime;
    public UITable Table;
    public FFEmojiLabelAddon SingleLineLabel;

    public Dictionary<string, string> Content;

    private UITweenGroup Tween;
    private UIWidget Widget;
	
	void Start () {
        Widget = GetComponent<UIWidget>();
        Tween = GetComponent<UITweenGroup>();
        Tween.Play();
        Invoke("CloseNotification", TweenTime + ShowSeconds);
        Destroy(gameObject, TweenTime + ShowSeconds + TweenTime);
        SetContent(Content);
	}

    private void SetContent( Dictionary<string, string> strings ) {
        var singleLine = strings.Count == 1;
        SingleLineLabel.gameObject.SetActive(singleLine);
        Table.gameObject.SetActive(!singleLine);

        if (singleLine)
        {
            foreach (var pair in strings)
            {
                SingleLineLabel.text = pair.Key;
            }
        }
        else
        {
            foreach (var pair in strings)
            {
                var entry = Table.AddChildPrefab<UILabel>(LabelPrefab);
                entry.text = pair.Key;
                // An empty value keeps the prefab's default sprite.
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    entry.GetComponentInChildren<UISprite>().spriteName = pair.Value;
                }
            }
            // there is a 2 entry per row limit
            // the notification itself has space for 2 rows = 4 entries
            Widget.height = CalculateHeight(Mathf.FloorToInt(strings.Count / 2.0f + 0.5f));
        }
    }

    /// <summary>
    /// The base of 112 covers two rows and each further row adds 32. For example, 5 entries give
    /// floor(2.5 + 0.5) = 3 rows, so 112 + 32 = 144. Two entries give 1 row, so 80.
    /// </summary>
    private int CalculateHeight( int rows ) {
        rows -= 2;
        return 112 + rows * 32;
    }
	
    private void CloseNotification()
    {
        Tween.PlayReverse();
    }
}
