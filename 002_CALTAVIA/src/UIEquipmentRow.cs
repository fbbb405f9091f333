/*
 * Fills a row of UIEquipmentEntry children from a sequence of items with quantities, and can ask a
 * callback how many of each item are selected.
 */
using UnityEngine;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
public class UIEquipmentRow : MonoBehaviour
{
    public UIGrid Grid;
    public GameObject EntryPrefab;

    /// <summary>
    /// Returns the selected count for an item key; when no callback is given, every entry gets 0.
    /// </summary>
    public delegate int NumSelected(string key);

    /// <summary>
    /// Uses a fixed pool of existing children. With 5 children and 3 items, entries 0-2 are filled
    /// and 3-4 are hidden; with 7 items, only the first 5 are shown and the rest are dropped.
    /// </summary>
    public void SetItems(IEnumerable<UIWorkshopView.ItemWithQuantity> items, NumSelected selected = null)
    {
        int childCount = transform.childCount;
        int a = 0;
        foreach (UIWorkshopView.ItemWithQuantity iwq in items) {
            if (a >= childCount) {
                break;
            }
            GameObject row = transform.GetChild(a).gameObject;

            row.SetActive(true);
            int num = 0;
            if (selected != null) {
                num = selected(iwq.Key.Key);
            }
            row.GetComponent<UIEquipmentEntry>().SetItem(iwq.Key, iwq.Value, num);
            a++;
        }
        while (a < childCount) {
            transform.GetChild(a).gameObject.SetActive(false);
            a++;
        }
    }

    /// <summary>
    /// Grows the row by instantiating EntryPrefab when items outnumber children. It then destroys
    /// surplus children from the last one backwards and asks the grid to lay itself out again.
    /// </summary>
    public void SetItemsOld(IEnumerable<UIWorkshopView.ItemWithQuantity> items, NumSelected selected = null)
    {
        int a = 0;
        foreach (UIWorkshopView.ItemWithQuantity iwq in items) {
            GameObject row;
            if (transform.childCount > a) {
                row = transform.GetChild(a).gameObject;
            } else {
                row = NGUITools.AddChild(gameObject, EntryPrefab);
            }
            int num = 0;
            if (selected != null) {
                num = selected(iwq.Key.Key);
            }
            row.GetComponent<UIEquipmentEntry>().SetItem(iwq.Key, iwq.Value, num);
            a++;
        }
        int childCount = transform.childCount;
        while (childCount > a) {
            childCount--;
            NGUITools.DestroyImmediate(transform.GetChild(childCount).gameObject);
        }
        Grid.repositionNow = true;
    }
}
