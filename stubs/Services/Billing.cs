// Stand-in for the store billing service: purchases answer unpaid unless a test says otherwise.
using System;
using UnityEngine;

namespace PriveLio.Store
{
	public class StoreBilling : IBillingMethod
	{
		/// <summary>When true, purchases succeed. False by default; only a test's own code may set it.</summary>
		public static bool paid;

		public void Initialize(Action<string> callback)
		{
			Debug.Log("[billing] initialized");
			if (callback != null)
			{
				callback("initialized");
			}
		}

		public void Dispose()
		{
		}

		public void Purchase(string productIdentifier, bool consumable, Action<string> callback)
		{
			if (paid)
			{
				Debug.Log("[billing] " + productIdentifier + " paid");
				if (callback != null)
				{
					callback(productIdentifier);
				}
				return;
			}
			Debug.Log("[billing] " + productIdentifier + " not paid");
			if (callback != null)
			{
				callback(null);
			}
		}

		public void RestoreAllTransactions(Action<string[]> callback)
		{
			Debug.Log("[billing] restore: nothing to restore");
			if (callback != null)
			{
				callback(new string[0]);
			}
		}

		public void OpenStore(string storeParam = null, bool reviewPage = false)
		{
			Debug.Log("[billing] open store " + (storeParam ?? "") + (reviewPage ? " (review page)" : ""));
		}

		public void SearchStore(string keyword)
		{
			Debug.Log("[billing] search store " + keyword);
		}
	}
}
