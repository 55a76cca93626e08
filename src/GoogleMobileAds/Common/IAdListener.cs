namespace GoogleMobileAds.Common 
{
    /// <summary>
    /// Defines an AdListener interface used for monitoring the state of banner and
    /// interstitial ads. This is used for communicating asynchronously between the unity
    /// code and the underlying Android SDK without platform-specific callbacks.
    /// </summary>
    interface IAdListener
    {
        /// <summary>
        /// Triggers the onAdLoaded event in the ad listener.
        /// </summary>
        void FireAdLoaded();
        
        /// <summary>
        /// Sets a <see cref="string"/> message to use when invoking the onAdFailedToLoad
        /// event on the ad listener.
        /// </summary>
        /// <param name="message">The message to use in onAdFailedToLoad. Example: ERROR_CODE_INTERNAL_ERROR</param>
        void FireAdFailedToLoad(string message);
        
        /// <summary>
        /// Triggers the onAdOpened event on the ad listener.
        /// </summary>
        void FireAdOpened();
        
        /// <summary>
        /// Triggers the onAdClosing event on the ad listener.
        /// </summary>
        void FireAdClosing();
        
        /// <summary>
        /// Triggers the onAdClosed event on the ad listener.
        /// </summary>
        void FireAdClosed();
        
        /// <summary>
        /// Triggers the onAdLeavingApplication event on the ad listener.
        /// </summary>
        void FireAdLeftApplication();
    }
}
