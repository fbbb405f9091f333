/*
 * Fills the purchase dialog for one payment product and starts the purchase. Initialize sets the
 * price, gold amount, bonus percent, countdown and rewards. Special offers also get a localized
 * title and subtitle, an activated child named by displayKey, a pulsing gold label and, when
 * present, a DisplayStyle applied by ApplyStyle. PreviewStyle applies a given style on top of the
 * current product, OnViewHide hides the displayKey child and resets the border, and a successful
 * purchase closes the view. CurrentProduct is set only by Initialize, which must run before the
 * other methods.
 */
using System;
using System.Collections; using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;


public class UIProductModal : MonoBehaviour
{
    public UILabel LabelName;
    public UILabel LabelGold;
    public UILabel LabelDesc;
    public UILabel LabelLeft;
    public UILabel LabelPrice;
    public UILabel LabelPercentage;
    public UICountDown CountDown;
    public UITable RewardTable;
    public GameObject RewardPrefab;

    public UISprite BorderSprite;

    public GameObject DownloadPlaceholderChild;
    public GameObject LazyLoadedTextureLeft;
    public GameObject LazyLoadedTextureRight;

    private PaymentProduct CurrentProduct;

    private void Start() => ClientPlatform.OnPurchaseFinished += HandleOnPurchaseFinished;

    private void OnDestroy() => ClientPlatform.OnPurchaseFinished -= HandleOnPurchaseFinished;

    private void OnViewHide()
    {
        // Undoes what Initialize and PreviewStyle turn on: the child named displayKey under the
        // first child, and the border sprite that ApplyStyle may have changed.
        Transform child = this.transform.GetChild(0).Find(this.CurrentProduct.displayKey);
        if (child != null)
            child.gameObject.SetActive(false);

        this.BorderSprite.spriteName = "item_rahmen";
    }
    private void HandleOnPurchaseFinished(bool success)
    {
        // A failed purchase leaves the dialog open.
        if (!success)
            return;
        this.GetComponent<UIView>().Hide();
    }

    /// <summary>
    /// The purchase is started by product key. Completion comes back through OnPurchaseFinished.
    /// </summary>
    public void BuyProduct() => ClientPlatform.Purchase(this.CurrentProduct.key);

    public void Initialize(PaymentProduct product)
    {
        this.CurrentProduct = product;
        this.LabelName.text = string.Empty;
        this.LabelDesc.text = string.Empty;
        // The table is cleared so that initializing again doesn't pile up reward entries.
        this.RewardTable.ClearContent();


        foreach (RewardData reward in this.CurrentProduct.Rewards)
            this.RewardTable.AddChildPrefab<UIEventRewardEntry>(this.RewardPrefab).Initialize(reward);
        this.RewardTable.Reposition();


        // Uses the platform store's localized price when the in-app manager knows this key.
        // Otherwise it falls back to the product's "usd" currency value.
        UM_InAppProduct productById = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(product.key);
        if (productById != null)
        {
            LabelPrice.text = productById.LocalizedPrice;
        }
        else
        {
            LabelPrice.text = product.currencies["usd"].ToString() + "$$PRICETAG$$";
        }

        this.LabelGold.text = product.credits + " " + GarnetecLocalization.GetFormattedValue("item.resourcePackage_gold");

        // A displayBonus of 20 gives "+ 20 %". Zero or a negative value shows nothing.
        if (product.displayBonus > 0)
            this.LabelPercentage.text = string.Format("+ {0} %", (object)product.displayBonus);
        else
            this.LabelPercentage.text = string.Empty;

        if (product.IsSpecialOffer)
        {
            // Each key is checked on its own, so a missing title or subtitle leaves that label
            // empty from the reset above.
            if (GarnetecLocalization.HasKey("itemsale." + CurrentProduct.LocaKey + "_title"))
            {
                this.LabelName.text = GarnetecLocalization.GetFormattedValue("itemsale." + CurrentProduct.LocaKey + "_title");
            }
            if (GarnetecLocalization.HasKey("itemsale." + CurrentProduct.LocaKey + "_subtitle"))
            {
                this.LabelDesc.text = GarnetecLocalization.GetFormattedValue("itemsale." + CurrentProduct.LocaKey + "_subtitle");
            }
        }
        else
        {
            this.LabelName.text = string.Empty;
            this.LabelDesc.text = string.Empty;
        }

        if (product.IsSpecialOffer)
        {
            DisableLogging.Logger.Log("Modal:" + this.CurrentProduct.displayKey, Color.cyan);
            Transform child = this.transform.GetChild(0).Find(this.CurrentProduct.displayKey);
            if ((UnityEngine.Object)child != (UnityEngine.Object)null)
            {
                child.gameObject.SetActive(true);
            }

            // ApplyStyle runs after the localized texts, so a style's non-empty Title and SubTitle
            // replace them.
            if (this.CurrentProduct.DisplayStyle != null)
            {
                DownloadPlaceholderChild.gameObject.SetActive(true);
                this.ApplyStyle(CurrentProduct.DisplayStyle);
            }
        }

        // SecondsLeft is multiplied by 1000 before being added to server time. For example, 3600 s
        // left gives server time + 3,600,000.
        this.CountDown.SetTargetTime(GameApi.Instance.GetServerTime() + product.SecondsLeft * 1000L);

        if (CurrentProduct.IsSpecialOffer)
        {
            // The tween is reset in both branches, so it starts from its beginning whether it runs
            // or stays off.
            LabelGold.GetComponent<TweenScale>().ResetToBeginning();
            LabelGold.GetComponent<TweenScale>().enabled = true;
            LabelDesc.color = Color.green;
        } 

        else 
        {
            LabelGold.GetComponent<TweenScale>().ResetToBeginning();
            LabelGold.GetComponent<TweenScale>().enabled = false;
            LabelDesc.color = Color.white;
        }

    }

    public void PreviewStyle(PaymentProductStyle style)
    {
        // Unlike Initialize, this hides the displayKey child. It then shows the placeholder and
        // applies the given style to the current labels, images and border.
        Transform child = this.transform.GetChild(0).Find(this.CurrentProduct.displayKey);
        if ((UnityEngine.Object)child != (UnityEngine.Object)null)
        {
            child.gameObject.SetActive(false);
        }

        DownloadPlaceholderChild.gameObject.SetActive(true);

        ApplyStyle(style);
    }

    private void ApplyStyle(PaymentProductStyle style)
    {

        // Each side image is loaded lazily from "itemsale/" and sized from the style's aspect
        // ratio against its height. An empty name hides that side.
        if (!String.IsNullOrEmpty(style.ImageLeft))
        {
            LazyLoadedTextureLeft.SetActive(true);
            UITexture textureLeft = LazyLoadedTextureLeft.GetComponent<UITexture>();
            LazyLoadedTextureLeft.GetComponent<UILazyTextureLoader>().SetTexture("itemsale/" + style.ImageLeft);
            textureLeft.keepAspectRatio = UITexture.AspectRatioSource.BasedOnHeight;
            textureLeft.aspectRatio = style.ImageLeftAspectRatio;
            // Zeroing three anchor offsets pins the texture to the top, the bottom and its outer
            // side edge.
            textureLeft.bottomAnchor.absolute = 0;
            textureLeft.leftAnchor.absolute = 0;
            textureLeft.topAnchor.absolute = 0;
        }
        else
        {
            LazyLoadedTextureLeft.SetActive(false);
        }

        if (!String.IsNullOrEmpty(style.ImageRight))
        {
            LazyLoadedTextureRight.SetActive(true);
            UITexture textureRight = LazyLoadedTextureRight.GetComponent<UITexture>();
            LazyLoadedTextureRight.GetComponent<UILazyTextureLoader>().SetTexture("itemsale/" + style.ImageRight);
            textureRight.keepAspectRatio = UITexture.AspectRatioSource.BasedOnHeight;
            textureRight.aspectRatio = style.ImageRightAspectRatio;
            textureRight.bottomAnchor.absolute = 0;
            textureRight.rightAnchor.absolute = 0;
            textureRight.topAnchor.absolute = 0;
        }
        else
        {
            LazyLoadedTextureRight.SetActive(false);
        }


        // Border styles other than Gold or Silver keep the current sprite; OnViewHide restores the
        // default sprite.
        if (style.BorderStyle == PaymentProductStyleBorder.Gold)
        {
            BorderSprite.spriteName = "bordergold";
        } else if (style.BorderStyle == PaymentProductStyleBorder.Silver)
        {
            BorderSprite.spriteName = "bordersilver";
        }

        if (!String.IsNullOrEmpty(style.Title))
        {
            LabelName.text = style.Title;
        }

        if (!String.IsNullOrEmpty(style.SubTitle))
        {
            LabelDesc.text = style.SubTitle;
        }
   
    }

}
