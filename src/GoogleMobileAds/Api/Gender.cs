namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The gender of the user used for ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so a default-initialised value means no targeting.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
}
