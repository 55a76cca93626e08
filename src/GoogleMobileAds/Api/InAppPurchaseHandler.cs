namespace GoogleMobileAds.Api 
{
    /// <summary>
    /// Inter-app purchase result.
    /// </summary>
    public interface IInAppPurchaseResult
    {
	    /// <summary>
	    /// Successfully concludes an inter-app purchase.
	    /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Gets the SKU of the product for which the purchase was made.
        /// </summary>
        /// <value>The SKU of the product.</value>
        string ProductId { get; }
    }

    /// <summary>
    /// Inter-app purchase handler.
    /// </summary>
    public interface IInAppPurchaseHandler 
    {
	    /// <summary>
	    /// This method is called when an inter-app purchase has finished (socessfully or
	    /// otherwise. This is where you should write your app's code to finalize a purchase.
	    /// If payment was successful, you do this by calling result.FinishPurchase(). If the
	    /// user cancelled the purchase or if payment failed, you can either call
	    /// result.FinishPurchase() or do nothing to retain the associated item(s) and allow
	    /// the purchaser to complete the transaction later on.
	    /// </summary>
	    /// <param name="result">Wraps payment provider-specific purchase mechanism.</param>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);
		
	    /// <summary>
	    /// This event is executed upon an IAP request from Google Play or the App Store.
	    /// While validating the purchase package may require network activity it is strongly
	    /// recommended that developers implement this event to perform immediate, "best guess"
	    /// local validation. In the case that validation requires network activity, it should
	    /// also be handled in the asynchronous IAP event.
	    /// </summary>
        bool IsValidPurchase(string sku);
		
	    /// <summary>
	    /// Gets the string that ties this application installation to a Google Play publishing
	    /// account. The Android public key can be found in the Android Developer Console. This
	    /// is unused on iOS. For more information see:
	    /// https://developer.android.com/google/play/billing/billing_admin.html#billing-admin-keyset
	    /// </summary>
		/// <value>The Android public key.</value>
        string AndroidPublicKey { get; }
    }
}
