/*
 * Plain classes that the settings file is deserialized into: the platform's app id and store, the
 * store catalog with lookups by id, shop items with their rewards, and achievements.
 */
using System.Collections.Generic;

namespace PriveLio
{
	public class PlatformContext
	{
		public enum StoreType
		{
			GoogleStore,
			AmazonStore,
			AppleStore,
		}

		public string appID;
		public StoreType storeType;
	}

	/// <summary>
	/// The store's catalog: the items a wallet can hold and the shop items that give them.
	/// </summary>
	public class UncleBillContext
	{
		public List<InventoryItem> inventoryItems;
		public List<ShopItem> shopItems;

		public InventoryItem GetInventoryItemByID(string id)
		{
			// Find gives null when no item has the id, so callers must check; with duplicate ids
			// the first in the list wins.
			return inventoryItems.Find(item => item.id == id);
		}

		public ShopItem GetShopItemByID(string id)
		{
			// Same rule as GetInventoryItemByID: null when absent, first match on duplicates.
			return shopItems.Find(item => item.id == id);
		}
	}

	public class ShopItem
	{
		public string id;
		public List<Package> rewards;

		public class Package
		{
			public string itemId;
			// Negative means infinite.
			public int count;

			public bool IsCoin
			{
				get { return itemId == "coin"; }
			}

			public bool IsInfinite
			{
				get { return count < 0; }
			}

			public InventoryItem GetItem()
			{
				// Looks the reward up through Wallet by id, not in this catalog.
				return Wallet.Get(itemId);
			}
		}
	}

	public class SocialPlatformContext
	{
		public Achievement[] achievements;

		public class Achievement
		{
			public string id;
		}
	}

	public class FacebookContext
	{
	}
}
