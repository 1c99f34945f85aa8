// Stand-in for the Unibill in-app purchase plug-in (Unibiller, PurchasableItem, UnibillState), written from its callers
// UnibillManager and ShopViewController. No store is reachable and the user is unpaid:
// - Initialise reports SUCCESS through onBillerReady at once;
// - initiatePurchase answers through onPurchaseFailed on the next frame, so nothing is granted;
// - restoreTransactions restores nothing (onTransactionsRestored(true) on the next frame); GetPurchaseCount is 0;
// - there are no prices.
// Handlers whose object was destroyed are skipped.
// Host-only, not Unibill's API: Unibiller.TestCompletePurchase(id), for tests alone, raises onPurchaseComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
	public string name { get; private set; }

	internal PurchasableItem(string name)
	{
		this.name = name;
	}
}

public static class Unibiller
{
	// The game's store inventory: product ids (ShopViewController) and item names (UnibillManager)
	static readonly Dictionary<string, string> m_itemNames = new Dictionary<string, string>
	{
		{ "com.braveria.boomboomhamstergolf.coindoubler", "Coin Doubler" },
		{ "com.braveria.boomboomhamstergolf.goremode", "Gore Mode" },
		{ "com.braveria.boomboomhamstergolf.removeads", "Hamster Golf Remove Ads" },
		{ "com.braveria.boomboomhamstergolf.smallcoinpack", "Small Coin Pack" },
		{ "com.braveria.boomboomhamstergolf.mediumcoinpack", "Medium Coin Pack" },
		{ "com.braveria.boomboomhamstergolf.largecoinpack", "Large Coin Pack" },
	};

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	public static void Initialise()
	{
		Raise(onBillerReady, UnibillState.SUCCESS);
	}

	public static void initiatePurchase(string purchasableId)
	{
		Later(() => Raise(onPurchaseFailed, Item(purchasableId)));
	}

	public static void restoreTransactions()
	{
		Later(() => Raise(onTransactionsRestored, true));
	}

	public static int GetPurchaseCount(string purchasableId)
	{
		return 0;
	}

	// Host-only, for tests alone (nothing in src/ calls it): the store completes a purchase of purchasableId at once.
	public static void TestCompletePurchase(string purchasableId)
	{
		Raise(onPurchaseComplete, Item(purchasableId));
	}

	static PurchasableItem Item(string purchasableId)
	{
		string name;
		return new PurchasableItem(m_itemNames.TryGetValue(purchasableId, out name) ? name : purchasableId);
	}

	static void Raise<T>(Action<T> handlers, T arg)
	{
		if (handlers == null)
		{
			return;
		}
		foreach (Action<T> handler in handlers.GetInvocationList())
		{
			UnityEngine.Object owner = handler.Target as UnityEngine.Object;
			if (owner == null && handler.Target is UnityEngine.Object)
			{
				continue;
			}
			handler(arg);
		}
	}

	static void Later(Action answer)
	{
		new GameObject("Unibiller answer").AddComponent<UnibillAnswer>().m_answer = answer;
	}
}

// Gives a store answer on the next frame, then goes.
internal sealed class UnibillAnswer : MonoBehaviour
{
	internal Action m_answer;

	void Update()
	{
		Destroy(gameObject);
		m_answer();
	}
}
