namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies the positioning of the banner ad on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Positions the banner ad over the top of the screen.
        /// </summary>
        Top,
        /// <summary>
        /// Positions the banner ad over the bottom of the screen.
        /// </summary>
        Bottom,
        /// <summary>
        /// Positions the banner ad on the top left of the screen.
        /// </summary>
        TopLeft,
        /// <summary>
        /// Positions the banner ad on the top right of the screen.
        /// </summary>
        TopRight,
        /// <summary>
        /// Positions the banner ad on the bottom left of the screen.
        /// </summary>
        BottomLeft,
        /// <summary>
        /// Positions the banner ad on the bottom right of the screen.
        /// </summary>
        BottomRight
    }
}
