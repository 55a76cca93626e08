namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The position of a banner ad on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// These numeric values are passed across to native code, so keep them fixed.
        /// </summary>
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
    }
}
