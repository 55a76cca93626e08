/*
 * Declares the callbacks for ad loading, errors, interstitial display and dismissal, and clicks.
 */
namespace PriveLio.Promotion {
	public interface IAudienceNetworkListener {
		void OnError(string errorMessage);
		void OnAdLoaded();
		void OnInterstitialDisplayed();
		void OnInterstitialDismissed();
		void OnAdClicked();
	}
}
