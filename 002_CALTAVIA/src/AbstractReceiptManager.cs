/*
 * Stores each purchase receipt in ClientPlatform storage under a fresh order id and keeps the
 * pending ids in a comma-separated index; both keys start with Prefix. HandleReceipt stores the
 * receipt first and then sends it. AppleReceiptManager calls OnReceiptProcessed when its request
 * succeeds, which drops the entry and its id from the index. ProcessReceipts resends each indexed
 * entry that deserializes to a non-null result.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Requests;
using UnityEngine;

/// <summary>
/// Keeps each purchase receipt in the storage until the server has processed it, so a receipt
/// that could not be delivered is sent again by ProcessReceipts.
/// </summary>
public abstract class AbstractReceiptManager : MonoBehaviour
{
	public abstract string Prefix { get; }

	protected abstract string Serialize(UM_PurchaseResult result);

	protected abstract UM_PurchaseResult Deserialize(string raw);

	protected abstract void ProcessReceipt(string orderId, UM_PurchaseResult obj);

	/// <summary>
	/// For Prefix "appleReceipt" this is "appleReceipt_orders".
	/// </summary>
	private string IndexKey
	{
		get { return Prefix + "_orders"; }
	}

	private List<string> PendingOrders()
	{
		string index = ClientPlatform.StorageGetString(IndexKey, string.Empty);
		// A missing index reads as empty and yields an empty list.
		return new List<string>(index.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
	}

	public void HandleReceipt(UM_PurchaseResult result)
	{
		// Format "N" gives 32 hex digits with no hyphens, so an id never contains the comma
		// separator.
		string orderId = Guid.NewGuid().ToString("N");
		List<string> orders = PendingOrders();
		orders.Add(orderId);
		// Entry and index are both written before sending, so a send that fails leaves the receipt
		// pending.
		ClientPlatform.StorageSet(Prefix + orderId, Serialize(result));
		ClientPlatform.StorageSet(IndexKey, string.Join(",", orders.ToArray()));
		ProcessReceipt(orderId, result);
	}

	public void ProcessReceipts()
	{
		foreach (string orderId in PendingOrders())
		{
			UM_PurchaseResult result = Deserialize(ClientPlatform.StorageGetString(Prefix + orderId, null));
			if (result != null)
				ProcessReceipt(orderId, result);
		}
	}

	protected void OnReceiptProcessed(string orderId)
	{
		List<string> orders = PendingOrders();
		orders.Remove(orderId);
		ClientPlatform.StorageSet(Prefix + orderId, (string)null);
		ClientPlatform.StorageSet(IndexKey, string.Join(",", orders.ToArray()));
	}
}

public class AppleReceiptManager : AbstractReceiptManager
{
	public override string Prefix
	{
		get { return "appleReceipt"; }
	}

	protected override string Serialize(UM_PurchaseResult result)
	{
		return result.IOS_PurchaseInfo.Receipt;
	}

	protected override UM_PurchaseResult Deserialize(string raw)
	{
		return null;
	}

	protected override void ProcessReceipt(string orderId, UM_PurchaseResult obj)
	{
		IapApple request = GameApi.Instance.IapApple(obj.IOS_PurchaseInfo.Receipt, orderId, obj.product.LocalizedPrice, null, obj.product.id);
		// A failed request leaves the order in the index for a later ProcessReceipts.
		request.watch().OnFinished += delegate(bool success)
		{
			if (success)
				OnReceiptProcessed(orderId);
		};
	}
}
