namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender values. The possible genders are Male, Female and Unknown.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown gender.
        /// </summary>
        Unknown,
        /// <summary>
        /// The ad request is intended for the male users.
        /// </summary>
        Male,
        /// <summary>
        /// The ad request is intended for the female users.
        /// </summary>
        Female  	
    }
}
