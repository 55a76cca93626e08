using System;
using System.Collections;
using UnityEngine;
using PriveLio;

/// <summary>
/// Saves and syncs the player's level records and purchased items with the cloud, under the stored
/// social-network id. A sync keeps the better of the two records.
/// </summary>
public class PlaytomicLeaderboard
{
	private static PlaytomicLeaderboard instance;

	public static PlaytomicLeaderboard Instance
	{
		get {
			if (instance == null) instance = new PlaytomicLeaderboard();
			return instance;
		}
	}

	private static string CloudKey(string name)
	{
		return PlayerPrefs.GetString("MyFacebookId", string.Empty) + "/" + name;
	}

	public void SaveAllPackageLevelClearInfo()
	{
		foreach (Data.Packageset packageset in DataContainer<Data.Root>.Data.packagesets)
		{
			foreach (Data.Package package in packageset.packages) SavePackageLevelClearInfo(package);
		}
	}

	/// <summary>
	/// A package is stored as bestmove, star, crown and unlock of each level in a row.
	/// </summary>
	public void SavePackageLevelClearInfo(Data.Package package)
	{
		if (!PlaytomicCloud.IsLoaded) return;
		ArrayList records = new ArrayList();
		foreach (Data.Level level in package.levels)
		{
			records.Add(level.record.bestmove);
			records.Add(level.record.star);
			records.Add(level.record.crown ? 1 : 0);
			records.Add(level.record.unlock ? 1 : 0);
		}
		PlaytomicCloud.SetObject(CloudKey(package.key), records);
	}

	public void SyncAllPackageLevelClearInfo(Action<SYNC_MESSAGE, Data.Package, bool> callback)
	{
		Data.Packageset[] packagesets = DataContainer<Data.Root>.Data.packagesets;
		for (int s = 0; s < packagesets.Length; s++)
		{
			for (int p = 0; p < packagesets[s].packages.Length; p++)
			{
				bool isFinish = s == packagesets.Length - 1 && p == packagesets[s].packages.Length - 1;
				SyncPackageLevelClearInfo(packagesets[s].packages[p], (sync, package) =>
				{
					if (callback != null) callback(sync, package, isFinish);
				});
			}
		}
	}

	/// <summary>
	/// Takes each better cloud value into the local record: fewer moves, more stars, a crown, an unlock.
	/// </summary>
	public void SyncPackageLevelClearInfo(Data.Package package, Action<SYNC_MESSAGE, Data.Package> callback)
	{
		SYNC_MESSAGE result = SYNC_MESSAGE.FAIL;
		if (PlaytomicCloud.IsLoaded)
		{
			ArrayList records = PlaytomicCloud.ObjectForKey(CloudKey(package.key)) as ArrayList;
			bool changed = false;
			for (int l = 0; records != null && l < package.levels.Length && l * 4 + 3 < records.Count; l++)
			{
				Data.Level.Record record = package.levels[l].record;
				int bestmove = Convert.ToInt32(records[l * 4]);
				int star = Convert.ToInt32(records[l * 4 + 1]);
				bool crown = Convert.ToInt32(records[l * 4 + 2]) == 1;
				bool unlock = Convert.ToInt32(records[l * 4 + 3]) == 1;
				if (bestmove >= record.bestmove && star <= record.star && (!crown || record.crown) && (!unlock || record.unlock)) continue;

				record.bestmove = Mathf.Min(record.bestmove, bestmove);
				record.star = Mathf.Max(record.star, star);
				record.crown |= crown;
				record.unlock |= unlock;
				package.levels[l].SaveContext();
				changed = true;
			}
			result = changed ? SYNC_MESSAGE.SUCCESS_CHANGED : SYNC_MESSAGE.SUCCESS_NOTCHANGED;
		}
		if (callback != null) callback(result, package);
	}

	/// <summary>
	/// The owned non-consumable items, as id and count in a row.
	/// </summary>
	public void SavePurchasedInfo()
	{
		if (!PlaytomicCloud.IsLoaded) return;
		ArrayList purchased = new ArrayList();
		foreach (InventoryItem item in Wallet.inventory)
		{
			if (item.consumable || item.count <= 0) continue;
			purchased.Add(item.id);
			purchased.Add(item.count);
		}
		PlaytomicCloud.SetObject(CloudKey("purchased"), purchased);
	}

	/// <summary>
	/// Gains what the cloud holds and the wallet lacks; answers whether the two differed, so the caller saves
	/// the union back.
	/// </summary>
	public void SyncPurchasedInfo(Action<bool> callback)
	{
		if (!PlaytomicCloud.IsLoaded)
		{
			if (callback != null) callback(false);
			return;
		}
		ArrayList purchased = PlaytomicCloud.ObjectForKey(CloudKey("purchased")) as ArrayList;
		if (purchased == null) purchased = new ArrayList();
		bool differ = false;
		for (int i = 0; i + 1 < purchased.Count; i += 2)
		{
			string id = purchased[i] as string;
			if (Wallet.GetItemCount(id) > 0) continue;
			Wallet.Gain(id, Convert.ToInt32(purchased[i + 1]));
			differ = true;
		}
		foreach (InventoryItem item in Wallet.inventory)
		{
			if (!item.consumable && item.count > 0 && !purchased.Contains(item.id)) differ = true;
		}
		if (callback != null) callback(differ);
	}
}
