// Stands in for the Soomla Store plug-in (in-app billing through the platform's store): SoomlaStore, StoreInventory,
// StoreEvents, the catalogue classes (IStoreAssets, PurchasableVirtualItem, VirtualCurrency, VirtualCurrencyPack,
// VirtualGood, VirtualCategory, PurchaseWithMarket) and SoomlaUtils.
// No billing service is here, so nothing is ever paid: BuyItem raises OnMarketPurchaseStarted, and half a second of
// unscaled simulated time later (the store's sheet shown, then backed out of) OnMarketPurchaseCancelled.
// Only a test's own call to StoreInventory.CompleteNextPurchaseForTest makes the next purchase end in OnMarketPurchase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
	public static class SoomlaUtils
	{
		public static void LogError(string tag, string message)
		{
			Debug.LogError(tag + " " + message);
		}
	}
}

namespace Soomla.Store
{
	// the catalogue the game hands over; the stand-in looks purchases up among its packs by item id
	public interface IStoreAssets
	{
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	// The catalogue classes keep only the item id: nothing reads the rest of what the game gives them.
	public abstract class PurchasableVirtualItem
	{
		internal readonly string m_ItemId;

		protected PurchasableVirtualItem(string itemId)
		{
			m_ItemId = itemId;
		}
	}

	public class PurchaseWithMarket
	{
		public PurchaseWithMarket(string productId, double price) { }
	}

	public class VirtualCurrency
	{
		public VirtualCurrency(string name, string description, string itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseWithMarket purchaseType)
			: base(itemId) { }
	}

	public abstract class VirtualGood
	{
	}

	public class VirtualCategory
	{
	}

	public static class StoreEvents
	{
		public static Action OnBillingNotSupported = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
	}

	public static class SoomlaStore
	{
		internal static IStoreAssets s_Assets;

		public static bool Initialized { get; private set; }

		public static bool Initialize(IStoreAssets storeAssets)
		{
			s_Assets = storeAssets;
			Initialized = true;
			return true;
		}

		// the stand-in's billing service answers (unpaid), so "not supported" is not raised
		public static void StartIabServiceInBg()
		{
		}
	}

	public static class StoreInventory
	{
		const float SheetSeconds = 0.5f;
		static Dictionary<string, string> s_NextReceipt;
		internal static readonly HashSet<string> s_Paid = new HashSet<string>();

		// True for a receipt that a purchase delivered paid (what the game server stand-in checks).
		public static bool IsPaid(string originalJson, string signature) { return s_Paid.Contains(originalJson + "\n" + signature); }

		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = Find(itemId);
			if (item == null)
			{
				Debug.LogError("SOOMLA StoreInventory: no purchasable item with id " + itemId);
				StoreEvents.OnUnexpectedStoreError(0);
				return;
			}
			Dictionary<string, string> receipt = s_NextReceipt;
			s_NextReceipt = null;
			StoreEvents.OnMarketPurchaseStarted(item);
			var sheet = new GameObject("SoomlaPurchaseSheet");
			UnityEngine.Object.DontDestroyOnLoad(sheet);
			PurchaseSheet component = sheet.AddComponent<PurchaseSheet>();
			component.Open(item, receipt, SheetSeconds);
		}

		// For tests only: the next BuyItem ends paid, with this receipt (the extra dictionary holds "originalJson" and
		// "signature", as the platform's store gives them). Without this call every purchase ends cancelled.
		public static void CompleteNextPurchaseForTest(string originalJson, string signature)
		{
			s_NextReceipt = new Dictionary<string, string> { { "originalJson", originalJson }, { "signature", signature } };
		}

		static PurchasableVirtualItem Find(string itemId)
		{
			if (SoomlaStore.s_Assets == null)
			{
				return null;
			}
			foreach (VirtualCurrencyPack pack in SoomlaStore.s_Assets.GetCurrencyPacks())
			{
				if (pack.m_ItemId == itemId) return pack;
			}
			return null;
		}
	}

	// the store's purchase sheet while it is open; it closes by itself, cancelled unless a test paid for it
	internal class PurchaseSheet : MonoBehaviour
	{
		PurchasableVirtualItem m_Item;
		Dictionary<string, string> m_Receipt;
		float m_Left;

		internal void Open(PurchasableVirtualItem item, Dictionary<string, string> receipt, float seconds)
		{
			m_Item = item;
			m_Receipt = receipt;
			m_Left = seconds;
		}

		void Update()
		{
			if (m_Item == null)
			{
				return;
			}
			m_Left -= Time.unscaledDeltaTime;
			if (m_Left > 0f)
			{
				return;
			}
			PurchasableVirtualItem item = m_Item;
			m_Item = null;
			Destroy(gameObject);
			if (m_Receipt != null) { StoreInventory.s_Paid.Add(m_Receipt["originalJson"] + "\n" + m_Receipt["signature"]); StoreEvents.OnMarketPurchase(item, string.Empty, m_Receipt); }
			else StoreEvents.OnMarketPurchaseCancelled(item);
		}
	}
}
