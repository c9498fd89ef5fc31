/*
 * Exposes the ad SDK build string as a fixed, read-only property.
 */
namespace AudienceNetwork
{
    /// <summary>
    /// The SDK version.
    /// </summary>
    public static class SdkVersion
    {
        public static string Build
        {
            get { return "5.2.0"; }
        }
    }
}
