// Stand-in for Unibill (in-app purchases): ready at once, knows no products, and answers every
// purchase as cancelled (unpaid) unless a test has called PayNextPurchaseForTest().
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState {
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public class PurchasableItem {

	internal PurchasableItem(string id) {
		Id = id;
		name = id;
	}

	public string Id { get; private set; }

	// No store is asked, so there is no localized price and the game keeps its own.
	public string localizedPriceString { get; private set; }

	public string name { get; private set; }
}

public static class Unibiller {

	public static event System.Action<UnibillState> onBillerReady;
	public static event System.Action<PurchasableItem> onPurchaseCancelled;
	public static event System.Action<PurchasableItem> onPurchaseComplete;
	// Never raised: the stand-in has no store that could fail.
#pragma warning disable 67, 414
	public static event System.Action<PurchasableItem> onPurchaseFailed;
#pragma warning restore 67, 414

	private static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
	private static bool payNext;

	static Unibiller() {
		EngineHost.Resetting += () => {
			onBillerReady = null;
			onPurchaseCancelled = null;
			onPurchaseComplete = null;
			onPurchaseFailed = null;
			payNext = false;
		};
	}

	public static PurchasableItem[] AllConsumablePurchasableItems {
		get { return new PurchasableItem[0]; }
	}

	public static void Initialise() {
		if (onBillerReady != null) {
			onBillerReady(UnibillState.SUCCESS);
		}
	}

	public static int GetPurchaseCount(PurchasableItem item) {
		int count;
		purchaseCounts.TryGetValue(item.Id, out count);
		return count;
	}

	/// <summary>
	/// Answers at once: cancelled, or complete when a test has paid for this purchase.
	/// </summary>
	public static void initiatePurchase(string id, string payload) {
		PurchasableItem item = new PurchasableItem(id);
		if (payNext) {
			payNext = false;
			purchaseCounts[id] = GetPurchaseCount(item) + 1;
			if (onPurchaseComplete != null) {
				onPurchaseComplete(item);
			}
		} else if (onPurchaseCancelled != null) {
			onPurchaseCancelled(item);
		}
	}

	/// <summary>
	/// For tests only: the next initiatePurchase completes, as if it had been paid.
	/// </summary>
	public static void PayNextPurchaseForTest() {
		payNext = true;
	}
}
