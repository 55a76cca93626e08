/*
 * Keeps the player's coin balance and item counts in a WalletInstance. The static Wallet facade
 * forwards each call to the current instance and returns 0, null, false or an empty string when
 * none is set. An instance is built from a UncleBillContext and starts with an entry for each
 * consumable catalog item. It is then filled from PlayerPrefs by Load, which also sets the loaded
 * flag, or from the cloud by LoadFromPlaytomic. Balance and inventory are stored as an int plus a
 * flat list that alternates item id and count. Changes are announced through the static item, coin
 * and loading-done events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Diagnostics;

/// <summary>
/// Wallet Class. Manages player owned items
/// For consumable items, count can be large value or zero or -1. (for non-consumable item, count should be 0 or 1)
/// When you uses consumable item, item is not removed from inventory, but count decreases.
/// 
/// Caution : wallet is a static reference. never use it in combination with singleton pattern
/// </summary>
namespace PriveLio
{
	public static class Wallet
	{
		/// <summary>
		/// Backing field. The getter logs an error when it is unset but still returns null, which
		/// is why every facade member null-checks current.
		/// </summary>
		private static WalletInstance _current;
		public static WalletInstance current
		{
			get {
				if (_current == null) Debug.LogError("Wallet.current is null");
				return _current;
			}
			set {
				// Before a new wallet replaces the current one, the outgoing wallet is saved to
				// PlayerPrefs if it was loaded, so switching does not lose its changes.
				if (_current != null && _current.loaded) _current.Save();
				_current = value;
			}
		}
		
		/// <summary>
		/// Unlike reading current, this check logs nothing, so it can test readiness quietly.
		/// </summary>
		public static bool IsValid() 
		{	
			return (_current != null && _current.loaded == true);
		}
		
		/// <summary>
		/// The int passed is the amount that goes with the change: the loaded count on load, the
		/// gained amount on gain, and the negated amount on use or refund.
		/// </summary>
		public static event Action<InventoryItem, int> itemChangedCallback;
		/// <summary>
		/// Although FireCoinEvent names its argument newBalance, every caller in this file passes
		/// the amount added, or its negation for refunds, rather than the resulting balance.
		/// </summary>
		public static event Action<int> coinCallback;
		public static event Action loadingDoneCallback;
		
		
		/// <summary>
		/// All three events fire only while a wallet is current.
		/// </summary>
		public static void FireItemChangedEvent(InventoryItem item, int count)
		{
			if (_current != null &&  itemChangedCallback != null)
				itemChangedCallback(item, count);
		}

		public static void FireCoinEvent(int newBalance)
		{
			if (_current != null && coinCallback != null)
				coinCallback(newBalance);
		}
		
		public static void FireLoadingDoneEvent()
		{
			if (_current != null && loadingDoneCallback != null)
				loadingDoneCallback();
		}

		public static bool Save()
		{
			if (current!=null)
				return current.Save();
			
			return false;
		}

		public static InventoryItem Get(string id)
		{
			if (current != null)
				return current.Get(id);
			
			return null;
		}


		public static int GetItemCount(string id)
		{
			if (current != null)
				return current.GetItemCount(id);
			
			return 0;
		}

		public static void GainGameMoney(int earned)
		{
			if (current != null)
				current.GainGameMoney(earned);
		}

		public static void Gain(ShopItem newItem)
		{
			if (current != null)
				current.Gain(newItem);
		}
		
	
		public static void Gain(string inventoryItemId, int count)
		{
			if (current != null)
				current.Gain(inventoryItemId, count);
		}
	

		public static bool Use(string id, int count = 1)
		{
			if (current != null)
				return current.Use(id, count);
			
			return false;
		}

		public static void Refund(ShopItem newItem)
		{
			if (current != null) current.Refund(newItem);
		}
		
		/// <summary>
		/// Returns the instance's own list, so callers that edit it change the wallet directly.
		/// </summary>
		public static List<InventoryItem> inventory {
			get {
				if (current != null) return current.inventory;
				return null;
			}
		}

		public static int balance {
			get {
				if (current != null) return current.balance;
				return 0;
			}
		}
		
		public static string balanceString 
		{
			get {
				if (current != null) return current.balanceString;
				return string.Empty;
			}
		}

		public static bool hasNonConsumable 
		{
			get {
				if (current != null) return current.hasNonConsumable;
				return false;
			}
		}
	}

	public class WalletInstance
	{	
		/// <summary>
		/// Item entries, searched by exact id. Save writes them all and load overwrites their
		/// counts.
		/// </summary>
		private List<InventoryItem> _items = new List<InventoryItem>();
		private UncleBillContext 	_cntx;
		private int 				_balance;
		private bool 				_loaded;

		/// <summary>
		/// Only consumable catalog items get a starting entry, each copied through
		/// InventoryItem(id). Non-consumables appear once they are gained or loaded.
		/// </summary>
		public WalletInstance(UncleBillContext cntx)
		{
			_cntx = cntx;
			_loaded = false;
			foreach( var item in _cntx.inventoryItems )
			{
				if (item.consumable == true)
					_items.Add( new InventoryItem(item.id) );
			}
		}

		public bool loaded {get { return _loaded; }}

		public List<InventoryItem> inventory {
			get {
				if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
				return _items;
			}
		}
		
		public int balance {
			get {
				if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
				return _balance;
			}
		}
		
		public string balanceString {
			get {
				if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
				// {0:N0} adds group separators and no decimals, so 12345 shows as 12,345 under an
				// English culture.
				return string.Format("{0:N0}", balance);
			}
		}

		/// <summary>
		/// Load the specified inventory and balance. (private method)
		/// </summary>
		/// <param name="newBalance">New balance.</param>
		/// <param name="newInventory">New inventory.</param>
		private void loadInternal(int newBalance, ArrayList newInventory)
		{
			// Set default value here.

			// This method added gained amount to current local amount.
			// So this method always run on clean state.
			_balance = 0;
			// Goes through the static facade, so the amount is added to Wallet.current and the
			// coin event is raised.
			Wallet.GainGameMoney(newBalance);
			
			if (newInventory != null)
			{
				// Entries are read in pairs, with index i holding the id and i+1 its count. For
				// example, ["a",3,"b",5] sets a to 3 and b to 5.
				for (int i = 0; i < newInventory.Count; i += 2)
				{
					string id = newInventory[i] as string;
					// Convert.ToInt32 accepts whatever numeric type the JSON decoder produced for
					// the count.
					int count = Convert.ToInt32(newInventory[i + 1]);;
					
					InventoryItem item = Get(id);
					if (item == null) 
					{
						// Ids missing from the catalog are skipped with a warning. They never
						// enter _items, so the next save does not write them.
						InventoryItem tmpItem = _cntx.GetInventoryItemByID( id );
						if( tmpItem != null )
						{
							item = new InventoryItem(id);
							_items.Add(item);
						}
						else
						{
							Debug.LogWarning("Wallet.Load ItemID Not Found : " + id );
							continue;
						}
					}
					
					// The loaded count overwrites the existing one. Items not in the saved list
					// keep their catalog-derived starting count.
					item.count = count;
					Wallet.FireItemChangedEvent(item, count);
				}
			}
			else
			{
				Debug.LogWarning("Error loading wallet_inventory");
			}
			
			// Fires even when the inventory list could not be read.
			Wallet.FireLoadingDoneEvent();
		}

		/// <summary>
		/// Load the whole user wallet.(inventory + balance)
		/// </summary>
		public bool Load()
		{
			// The flag is set before reading so that the Get calls inside loadInternal do not log
			// unloaded-access errors. As a result this method always returns true.
			_loaded = true;
			// A missing key reads as 0 for the balance and as an empty string for the inventory.
			int newBalance = PlayerPrefs.GetInt("wallet_balance");
			string rawString = PlayerPrefs.GetString("wallet_inventory");
			ArrayList newInventory = rawString.arrayListFromJson();
			
			loadInternal(newBalance, newInventory);

			return _loaded;
		}

		public void LoadFromPlaytomic()
		{
			// Expects the cloud data to be fetched already. It reads values directly and leaves
			// the loaded flag as it is.
			Debugger.Assert(PlaytomicCloud.IsLoaded);
			
			int newBalance = PlaytomicCloud.IntForKey("wallet_balance");
			ArrayList newInventory = PlaytomicCloud.ObjectForKey("wallet_inventory") as ArrayList;
			loadInternal(newBalance, newInventory);
		}

		public void SaveToPlaytomic()
		{
			Debugger.Assert(PlaytomicCloud.IsLoaded);
			Debugger.Assert(_loaded == true);
			
			// This explicit check stops the write no matter how Debugger.Assert behaves.
			if (_loaded == false) {
				Debug.LogError("Can't Save non initialized Wallet");
				return;
			}
			
			// Uses the same flat id/count layout that loadInternal reads back.
			ArrayList inventoryFormat = new ArrayList();
			foreach ( InventoryItem item in _items )
			{
				inventoryFormat.Add( item.id );
				inventoryFormat.Add( item.count );
			}
			
			PlaytomicCloud.SetInt("wallet_balance", _balance);
			PlaytomicCloud.SetObject("wallet_inventory", inventoryFormat);
		}

		/// <summary>
		/// Save the whole user wallet.(inventory + balance)
		/// </summary>
		public bool Save()
		{
			if (_loaded == false) {
				Debug.LogError("Can't Save non initialized Wallet");
				return false;
			}
			
			// - balance
			ArrayList inventoryFormat = new ArrayList();
			foreach ( InventoryItem item in _items )
			{
				inventoryFormat.Add( item.id );
				inventoryFormat.Add( item.count );
			}
			
			PlayerPrefs.SetInt("wallet_balance", _balance);
			// PlayerPrefs holds only ints, floats and strings, so the list is stored as a JSON
			// array string, which Load decodes with arrayListFromJson.
			string formattedString = MiniJSON.jsonEncode(inventoryFormat);
			PlayerPrefs.SetString("wallet_inventory", formattedString);
			
			return true;
		}

		public InventoryItem Get(string id)
		{
			if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
			// Returns null when the id is absent. Otherwise it returns the stored object, so
			// changes made to it alter the wallet.
			return _items.Find(delegate(InventoryItem item) { return item.id == id; });
		}


		public int GetItemCount(string id)
		{
			if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
			// An absent item counts as 0. An infinite item returns int.MaxValue, or its raw
			// negative value.
			InventoryItem found = _items.Find(delegate(InventoryItem item) { return item.id == id; });
			if( found == null )
				return 0;
			
			return found.count;
		}

		/// <summary>
		/// Adds without clamping, so a negative amount lowers the balance, possibly below zero.
		/// </summary>
		public void GainGameMoney(int earned)
		{
			if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
			_balance += earned;
			Wallet.FireCoinEvent(earned);
		}

		public void Gain(ShopItem newItem)
		{
			if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
			Debug.Log("wallet.Gain : " + newItem.id);
			InventoryItem item = null;
			
			// Each reward package adds either coins or an item. An infinite package overwrites the
			// item count. A finite one adds to it unless the item is already infinite, so a count
			// of 3 plus a package of 5 gives 8.
			foreach (ShopItem.Package each_pack in newItem.rewards)
			{
				// Gain Item
				if (!each_pack.IsCoin)
				{
					item = each_pack.GetItem(); // find corresponding item(for only alreadyhas case)
					
					if (item == null)
					{
						// A new entry starts at its catalog count before the package count is
						// added. For example, a catalog count of 0 plus a package of 5 gives 5.
						item = new InventoryItem(each_pack.itemId);
						_items.Add(item);
					}

					// gain item count(including infinite item)
					if (each_pack.IsInfinite)
						item.count = each_pack.count;
					else if (!item.IsInfinite)
						item.count += each_pack.count;

					// broadcast changed event
					Wallet.FireItemChangedEvent(item, each_pack.count);
				}
				else	// Gain Coin
				{
					// Coin rewards bypass GainGameMoney but raise the same coin event with the
					// package amount.
					_balance += each_pack.count;
					Wallet.FireCoinEvent(each_pack.count);
				}
			}
			
		}
		
		
		/// <summary>
		/// Undoes Gain package by package. Items the wallet does not hold are skipped without an
		/// event.
		/// </summary>
		public void Refund(ShopItem newItem)
		{
			if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
			Debug.Log("wallet.Refund : " + newItem.id);
			InventoryItem item = null;
			
			foreach (ShopItem.Package each_pack in newItem.rewards)
			{
				// Refund Item
				if (!each_pack.IsCoin)
				{
					item = each_pack.GetItem(); // find corresponding item(for only already has case)
					if(item == null) continue;
					
					// Refund Item count
					if (each_pack.IsInfinite)
					{
						// Refunding an infinite grant restores the catalog count, and a negative
						// catalog count is kept as is, which IsInfinite still treats as infinite.
						// A finite refund subtracts and stops at 0, so 3 minus 5 leaves 0.
						InventoryItem origin = _cntx.GetInventoryItemByID(each_pack.itemId);
						if( origin != null )
							item.count = origin.count;
					}
					else if (!item.IsInfinite)
						item.count = Mathf.Max(item.count - each_pack.count, 0);
						
					
					// broadcast changed event
					Wallet.FireItemChangedEvent(item, -each_pack.count);
				}
				else	// Refund Coin
				{
					// The balance also stops at 0, so refunding 50 from 30 leaves 0, yet the event
					// still reports -50.
					_balance = Mathf.Max(_balance - each_pack.count, 0);
					Wallet.FireCoinEvent(-each_pack.count);
				}
			}
			
		}
		
		
		/// <summary>
		/// For consummable item only.
		/// </summary>
		public void Gain(string inventoryItemId, int count)
		{
			if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
			Debug.Log("wallet.Gain : " + inventoryItemId + "  count:" + count);

			// Unlike Gain(ShopItem), an infinite item keeps its count here. A newly created entry
			// starts at its catalog count before count is added.
			InventoryItem item = Get(inventoryItemId);
			if (item == null)
			{
				item = new InventoryItem(inventoryItemId);
				_items.Add(item);
			}

			if (item.IsInfinite == false)
				item.count += count;

			// broadcast changed event
			Wallet.FireItemChangedEvent(item, count);
			
		}
		
		
	
		/// <summary>
		/// Use this item. Returns false for a missing or empty item, otherwise decreases inventory count (infinite items are not counted down).
		/// Caution : This methods act as 'use' rather than check.
		/// </summary>
		public bool Use(string id, int count)
		{
			if (_loaded == false) Debug.LogError("Accessing Unloaded Wallet");
			InventoryItem target = Get(id);
			if (target == null)
			{
				Debug.LogError("Wallet Error : Use of non-existing item [" + id + "]");
				return false;
			}
			
			
			// A count of exactly zero fails before the infinite check. A negative count passes
			// through to IsInfinite and succeeds.
			if (target.count == 0) return false;	
			if (target.IsInfinite) return true;	// infinite item always returns true and not count down
			
			// Using more than is held still succeeds and clamps to 0. With 2 held, using 3 leaves
			// 0, returns true and reports -3.
			target.count -= count;
			target.count = Mathf.Max(0, target.count);
			Wallet.FireItemChangedEvent(target, -count);
			
			return true;
		}

		/// <summary>
		/// True when any non-consumable item has a positive count, infinite ones included. Unlike
		/// the other members it does not warn when the wallet is unloaded.
		/// </summary>
		public bool hasNonConsumable {
			get {
				foreach(InventoryItem item in _items)
				{
					if (item.consumable == false && item.count > 0)
						return true;
				}
				return false;
			}
		}
	}

}
