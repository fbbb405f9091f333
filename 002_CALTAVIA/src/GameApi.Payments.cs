/*
 * Keeps the store's product list current and exposes the purchase requests. Product lists are
 * requested after login and whenever a refresh push names no store or names this StoreId. The
 * PaymentProducts handler sorts the received products, stores them with their expiry in Store and
 * raises OnStoreUpdated. If the expiry is still ahead, it starts _Refresh, which reschedules
 * itself with Unity's Invoke until the expiry passes and then requests the list again.
 */
using UnityEngine;
using System;
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public partial class GameApi : MonoBehaviour
{
    public StoreData Store
    {
        get;
        private set;
    }
    public event HandleStoreUpdate OnStoreUpdated;

    public int SaleSecondsLeft
    {
        get
        {
            if (Store != null)
            {
                foreach (var kvp in Store.Products)
                {
                    // The first product with a repeating display interval or an end time supplies
                    // the countdown; otherwise the local clock is used.
                    if (kvp.display.intervalHours > 0 || kvp.validThrough > 0)
                    {
                        return kvp.SecondsLeft;
                    }
                }
            }

            var now = DateTime.Now;

            var currentTimeSpan = now.TimeOfDay;

            var currentCompleteHoursPassed = currentTimeSpan.TotalHours;

            // Rounds up to the next whole hour of the local day: at 13:20, TotalHours is 13.33,
            // the ceiling is 14, and 14:00 minus 13:20 leaves 2400 seconds.
            var currentCompleteHourTimeSpan = TimeSpan.FromHours(Math.Ceiling(currentCompleteHoursPassed));

            if (currentCompleteHourTimeSpan.Hours % 2 == 0)
            {
                currentCompleteHourTimeSpan.Add(new TimeSpan(1, 0, 0));
            }

            var remainingTimeSpan = currentCompleteHourTimeSpan - currentTimeSpan;
            var remainingSeconds = remainingTimeSpan.TotalSeconds;

            return (int) remainingSeconds;
        }
    }

    private void StartFeaturePayment()
    {
        Store = new StoreData();

        CALTAVIA.Network.Messages.LoginComplete.OnEvent += delegate(LoginComplete data)
        {
            GetPaymentProducts();
        };

        CALTAVIA.Network.Messages.PaymentProductsRefresh.OnEvent += delegate(PaymentProductsRefresh data)
        {
            if (
                data.Data.StoreId == null ||
                data.Data.StoreId == StoreId
            )
            {
                GetPaymentProducts();
            }
        };
        CALTAVIA.Network.Messages.PaymentProducts.OnEvent += delegate(PaymentProducts data)
        {
            // Sorting a copy keeps data.Data.Products in its received order, which the tie-breaker
            // needs.
            var aOrdered = new PaymentProduct[data.Data.Products.Length];
            Array.Copy(data.Data.Products, aOrdered, data.Data.Products.Length);

            Array.Sort(aOrdered, delegate(PaymentProduct a, PaymentProduct b)
            {
                var d = a.display.slot - b.display.slot;

                // Equal slots fall back to the received position, because Array.Sort does not keep
                // equal items in order: slots [2, 1, 2] become items 1, 0, 2.
                if (d == 0)
                {
                    d =
                        Array.IndexOf(data.Data.Products, a) -
                        Array.IndexOf(data.Data.Products, b);
                }

                return d;
            });

            Store.Products = aOrdered;
            Store.StoreExpires = data.Data.Expires;

            if (OnStoreUpdated != null)
            {
                OnStoreUpdated(Store);
            }

            if (Store.StoreExpires > GetServerTime())
            {
                _Refresh();
            }
        };
    }
    private void _Refresh()
    {
        var serverTime = GetServerTime();

        if (Store.StoreExpires > serverTime)
        {
            // Invoke finds the method by its name, so renaming _Refresh breaks the timer. The
            // delay divides the time difference by 1000, so 90000 becomes 90 seconds.
            Invoke("_Refresh", ((float)(Store.StoreExpires - serverTime) / 1000f));
        }
        else
        {
            GetPaymentProducts();
        }
    }
    public CALTAVIA.Network.Requests.GetPaymentProducts GetPaymentProducts()
    {
        return Client.Send(new CALTAVIA.Network.Requests.GetPaymentProducts(StoreId, StoreCurrency));
    }
    public CALTAVIA.Network.Requests.FakeIap FakeIap(string product)
    {
        return Client.Send(new CALTAVIA.Network.Requests.FakeIap(product));
    }
    public CALTAVIA.Network.Requests.IapApple IapApple(string receipt, string transactionId, string price, string currency, string id)
    {
        return Client.Send(new CALTAVIA.Network.Requests.IapApple(receipt, transactionId, price, currency, id));
    }
    public CALTAVIA.Network.Requests.IapGoogle IapGoogle(string token, string data, string signature, string price, string currency, string id)
    {
        return Client.Send(new CALTAVIA.Network.Requests.IapGoogle(token, data, signature, price, currency, id));
    }
}
