/*
 * Holds the static events that report in-app purchase outcomes and the protected virtual callbacks
 * that raise them. A purchase or restore success first stores a checksum of the product ID through
 * SavePurchaseState, and each purchase or restore outcome is then wrapped in a TransactionInfo and
 * raised on transactionCompleteEvent. A failed product-info request raises
 * productInfoReceivedEvent with false and two empty strings. Both events are static, so
 * subscribers outlive any instance until ClearEvents drops them.
 */
using System;
using System.Text;
using UnityEngine;

public class IAPDelegate : MonoBehaviourEx
{
	public enum TransactionType
	{
		ANY,
		PURCHASE,
		RESTORE
	}

	public enum TransactionResult
	{
		SUCCEEDED,
		FAILED,
		CANCELED
	}

	public struct TransactionInfo
	{
		public IAPDelegate.TransactionType type;

		public IAPDelegate.TransactionResult result;

		public TransactionInfo(IAPDelegate.TransactionType t, IAPDelegate.TransactionResult r)
		{
			this.type = t;
			this.result = r;
		}
	}

	public struct ProductInfo
	{
		public string ID;

		public string ServiceID;

		public string Secret;

		public string Description;

		public ProductInfo(string id, string serviceId, string secret, string description)
		{
			this.ID = id;
			this.ServiceID = serviceId;
			this.Secret = secret;
			this.Description = description;
		}
	}

	public static event Action<bool, string, string> productInfoReceivedEvent;

	public static event Action<IAPDelegate.TransactionInfo> transactionCompleteEvent;

	/// <summary>
	/// Removes every subscriber from both static events at once, including those added by other
	/// objects.
	/// </summary>
	public static void ClearEvents()
	{
		IAPDelegate.productInfoReceivedEvent = null;
		IAPDelegate.transactionCompleteEvent = null;
	}

	private void Start()
	{
	}

	public static void AcquireProductInformation(IAPDelegate.ProductInfo productInfo)
	{
		DebugUtils.Log("AcquireProductInformation(" + productInfo.ID + ")");
	}

	public static void PurchaseProduct(IAPDelegate.ProductInfo productInfo)
	{
		DebugUtils.Log("PurchaseProduct(" + productInfo.ID + ")");
	}

	public static void RestorePurchase(IAPDelegate.ProductInfo productInfo)
	{
		DebugUtils.Log("RestorePurchase(" + productInfo.ID + ")");
	}

	public static void CancelPurchase(IAPDelegate.ProductInfo productInfo)
	{
		DebugUtils.Log("CancelPurchase(" + productInfo.ID + ")");
	}

	public static void RestoreCompleteTransaction()
	{
		DebugUtils.Log("RestoreCompleteTransaction()");
	}

	protected void SavePurchaseState(string productIdentifier)
	{
		// The product ID is joined with App.GetSolt() and encoded as ASCII, so any non-ASCII
		// character becomes '?' before hashing.
		byte[] bytes = Encoding.ASCII.GetBytes(productIdentifier + App.GetSolt());
		uint num = MathUtilities.Crc32(0u, bytes, bytes.Length);
		// The CRC32, seeded with 0, is stored as decimal text with an 'a' suffix; a checksum of
		// 305419896 is stored as "305419896a". The key name is the same for every product.
		AppState.Set("PURCHASE_KEY", num.ToString() + "a");
	}

	protected void PostTransactionComplete(IAPDelegate.TransactionType type, IAPDelegate.TransactionResult result)
	{
		// Raising is skipped when nothing is subscribed, so an outcome reported with no listener
		// is dropped.
		if (IAPDelegate.transactionCompleteEvent != null)
		{
			IAPDelegate.transactionCompleteEvent(new IAPDelegate.TransactionInfo(type, result));
		}
	}

	protected virtual void acquireProductInfoSucceeded(string productIdAndPrice)
	{
	}

	protected virtual void acquireProductInfoFailed()
	{
		DebugUtils.Log("acquireProductInfoFailed()");
		if (IAPDelegate.productInfoReceivedEvent != null)
		{
			IAPDelegate.productInfoReceivedEvent(false, string.Empty, string.Empty);
		}
	}

	protected virtual void purchaseSucceded(string productId)
	{
		DebugUtils.Log("purchaseSucceded(" + productId + ")");
		// The state is saved before the event is raised, so listeners reacting to SUCCEEDED
		// already find it stored.
		this.SavePurchaseState(productId);
		this.PostTransactionComplete(IAPDelegate.TransactionType.PURCHASE, IAPDelegate.TransactionResult.SUCCEEDED);
	}

	protected virtual void purchaseCanceled(string productId)
	{
		DebugUtils.Log("purchaseCanceled(" + productId + ")");
		this.PostTransactionComplete(IAPDelegate.TransactionType.PURCHASE, IAPDelegate.TransactionResult.CANCELED);
	}

	protected virtual void purchaseFailed(string productId)
	{
		DebugUtils.Log("purchaseFailed(" + productId + ")");
		this.PostTransactionComplete(IAPDelegate.TransactionType.PURCHASE, IAPDelegate.TransactionResult.FAILED);
	}

	protected virtual void restoreSucceeded(string productID)
	{
		DebugUtils.Log("restoreSucceeded(" + productID + ")");
		this.SavePurchaseState(productID);
		this.PostTransactionComplete(IAPDelegate.TransactionType.RESTORE, IAPDelegate.TransactionResult.SUCCEEDED);
	}

	protected virtual void restoreCanceled(string productID)
	{
		DebugUtils.Log("restoreCanceled(" + productID + ")");
		this.PostTransactionComplete(IAPDelegate.TransactionType.RESTORE, IAPDelegate.TransactionResult.CANCELED);
	}

	protected virtual void restoreFailed(string productId)
	{
		DebugUtils.Log("restoreFailed(" + productId + ")");
		this.PostTransactionComplete(IAPDelegate.TransactionType.RESTORE, IAPDelegate.TransactionResult.FAILED);
	}

	protected virtual void restoreTransactionsFinished()
	{
		DebugUtils.Log("restoreTransactionsFinished()");
	}

	private void OnGUI()
	{
	}
}
