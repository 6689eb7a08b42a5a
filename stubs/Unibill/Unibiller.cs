// Stand-in for the Unibill store's Unibiller, written from its callers in src/ (not that package's code).
// It answers unpaid: a purchase fails (as PaymentDeclined, not as cancelled by the user), counts stay 0 and a
// restore restores nothing. Only test code can set it to paid (the internal Paid, reachable from the Tests
// assembly alone). Initialise reads the inventory JSON that the caller wrote to persistentDataPath, knows its
// items (id, title from "name", price from GooglePlay's "priceInLocalCurrency" when given), makes its
// UnibillUnityUtil object and reports SUCCESS, or CRITICAL_ERROR when the file can't be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Unibill.Impl;
using UnityEngine;

namespace Unibill
{
	public static class Unibiller
	{
		public static event Action<UnibillState> onBillerReady;
		public static event Action<PurchasableItem> onPurchaseComplete;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<PurchasableItem> onPurchaseRefunded { add { } remove { } } // never refunds
		public static event Action<bool> onTransactionsRestored;

		// Set by tests only: purchases then complete.
		internal static bool Paid;

		static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
		static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

		// src passes null; nothing else is read from it.
		public static void Initialise(object unused)
		{
			items.Clear();
			UnibillState state = UnibillState.SUCCESS;
			try
			{
				string json = File.ReadAllText(Application.persistentDataPath + "/unibillInventory.json.txt");
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					foreach (JsonProperty p in doc.RootElement.GetProperty("purchasableItems").EnumerateObject())
					{
						string price = string.Empty;
						JsonElement google, local;
						if (p.Value.GetProperty("platforms").TryGetProperty("GooglePlay", out google) && google.TryGetProperty("priceInLocalCurrency", out local))
							price = local.GetString();
						items[p.Name] = new PurchasableItem(p.Name, p.Value.GetProperty("name").GetString(), price);
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Unibill: can't read the inventory: " + ex.Message);
				state = UnibillState.CRITICAL_ERROR;
			}
			if (state == UnibillState.SUCCESS && UnityEngine.Object.FindObjectOfType<UnibillUnityUtil>() == null)
				new GameObject("UnibillUnityUtil").AddComponent<UnibillUnityUtil>();
			if (onBillerReady != null)
				onBillerReady(state);
		}

		public static PurchasableItem GetPurchasableItemById(string id)
		{
			PurchasableItem item;
			items.TryGetValue(id, out item);
			return item;
		}

		public static int GetPurchaseCount(string id)
		{
			int count;
			counts.TryGetValue(id, out count);
			return count;
		}

		public static void initiatePurchase(string id, string developerPayload)
		{
			PurchasableItem item = GetPurchasableItemById(id);
			if (item == null)
			{
				Debug.LogError("Unibill: unknown item \"" + id + "\".");
				return;
			}
			if (!Paid)
			{
				if (onPurchaseFailed != null)
					onPurchaseFailed(new PurchaseFailedEvent(item, PurchaseFailureReason.PaymentDeclined));
				return;
			}
			counts[id] = GetPurchaseCount(id) + 1;
			item.receipt = "receipt-" + id + "-" + counts[id];
			if (onPurchaseComplete != null)
				onPurchaseComplete(item);
		}

		public static void restoreTransactions()
		{
			if (onTransactionsRestored != null)
				onTransactionsRestored(true);
		}

		// Static state outlives the objects, as in a real app; tests clear it between worlds.
		internal static void Reset()
		{
			onBillerReady = null;
			onPurchaseComplete = null;
			onPurchaseFailed = null;
			onTransactionsRestored = null;
			Paid = false;
			items.Clear();
			counts.Clear();
		}
	}
}
