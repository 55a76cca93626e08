/*
 * Declares a disposable billing backend that initializes, purchases, restores transactions and
 * opens or searches the store. Purchase and restore results arrive through callbacks.
 */
using System;

namespace PriveLio.Store {
	public interface IBillingMethod : IDisposable {
		void Initialize(Action<string> callback);
		void Dispose();

		void Purchase(string productIdentifier, bool consumable, Action<string> callback);
		void RestoreAllTransactions(Action<string[]> callback);
		void OpenStore(string storeParam = null, bool reviewPage = false);
		void SearchStore(string keyword);
	}
}
