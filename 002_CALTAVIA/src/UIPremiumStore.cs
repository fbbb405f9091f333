/*
 * Lists store products. On each store update, and whenever the view is shown, it clears the table
 * and adds one product entry per product in GameApi's store. After the delayed reposition, the
 * onReposition callback resets the enclosing scroll view to its start. The subscription is made in
 * Start and removed in OnDestroy.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIPremiumStore : MonoBehaviour
{
    public UITable ProductsTable;
    public GameObject ProductPrefab;

    private void Start()
    {
        GameApi.Instance.OnStoreUpdated += OnStoreUpdated;
        this.ProductsTable.onReposition = new UITable.OnReposition(this.OnTableReposition);
    }

    private void OnDestroy() => GameApi.Instance.OnStoreUpdated -= OnStoreUpdated;

    private void OnStoreUpdated(GameApi.StoreData store) => this.Refresh();

    private void OnViewShow() => this.Refresh();

    private void Refresh()
    {
        this.ProductsTable.ClearContent();
        foreach (PaymentProduct product in GameApi.Instance.Store.Products)
            this.ProductsTable.AddChildPrefab<UIStoreProduct>(this.ProductPrefab).Initialize(product);
        UIExtensions.DelayedReposition(this.ProductsTable);
    }

    private void OnTableReposition() => NGUITools.FindInParents<UIScrollView>(this.ProductsTable.gameObject).ResetPosition();
}
