using System;
using PriveLio.Store;
using UnityEngine;

namespace PriveLio
{
	public static class SocialInfoReporter
	{
		public static void ReportProgress(double progress, string achievementID)
		{
			Social.ReportProgress(achievementID, progress, (bool success) =>
			{
				if (!success) Debug.LogWarning("ReportProgress failed : " + achievementID);
			});
		}
	}

	public static class BMTool
	{
		/// <summary>
		/// A number below count, drawn once per install and kept in PlayerPrefs.
		/// </summary>
		public static int GetUniqueIndex(int count)
		{
			int unique = PlayerPrefs.GetInt("BMToolUniqueNumber", -1);
			if (unique < 0)
			{
				unique = UnityEngine.Random.Range(0, int.MaxValue);
				PlayerPrefs.SetInt("BMToolUniqueNumber", unique);
			}
			return unique % count;
		}
	}

	public static class StoreService
	{
		private static IBillingMethod billing;

		/// <summary>
		/// Buys the shop item through the store; a paid purchase puts its rewards in the wallet.
		/// </summary>
		public static void ProcessBuyItem(ShopItem shopItem, Action<bool> callback)
		{
			if (billing == null)
			{
				billing = new StoreBilling();
				billing.Initialize(result => Debug.Log("[store] " + result));
			}
			InventoryItem first = Context.UncleBill.GetInventoryItemByID(shopItem.rewards[0].itemId);
			billing.Purchase(shopItem.id, first != null && first.consumable, (string product) =>
			{
				bool paid = product == shopItem.id;
				if (paid) Wallet.Gain(shopItem);
				callback(paid);
			});
		}
	}
}

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		public static void Assert(bool condition)
		{
			if (!condition) Debug.LogError("Assertion failed");
		}
	}
}
