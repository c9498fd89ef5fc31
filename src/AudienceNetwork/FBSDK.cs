/*
 * Declares banner placement and size enums, a settings bridge contract, and callback signatures
 * for ad views, interstitials, native and rewarded video ads. Each ad kind has a public callback
 * pair and an internal pair that adds a leading Int32 uniqueId the public forms leave out.
 */
using System;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// An enum used to specify banner position at the bottom or top of the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// CUSTOM is explicitly zero, which makes TOP 1 and BOTTOM 2. These values differ from
        /// DAP.AdPosition, where Top is 0.
        /// </summary>
        CUSTOM = 0,	/**< Custom position on the screen */
        TOP,		/**< Top of the screen */
        BOTTOM,		/**< Bottom of the screen */
    }

    /// <summary>
    /// Specify the different sizes that an Click-to-Download Banner Ad may be displayed at.
    /// </summary>
    public enum AdSize
    {
        /// Sizing for banner ad. Ad height is 50 dp.
        BANNER_HEIGHT_50 = 0,
        /// Sizing for banner ad. Ad height is 90 dp.
        BANNER_HEIGHT_90 = 1,
        /// Sizing for Rectangle Height ad. Ad height is 250 dp.
        RECTANGLE_HEIGHT_250 = 2
    }

    /// <summary>
    /// The native ad type.
    /// </summary>
    internal enum NativeAdType
    {
        /// <summary>
        /// Implicit numbering makes NativeAd 0 and NativeBannerAd 1.
        /// </summary>
        NativeAd,			/**< The Native Ad. */
        NativeBannerAd,		/**< The Native Banner Ad. */
    }

    /// <summary>
    /// GetBidderToken is the only member that returns a value; the rest are setters with no result.
    /// </summary>
    internal interface IAdSettingsBridge
    {
        void AddTestDevice(string deviceID);

        void SetUrlPrefix(string urlPrefix);

        void SetIsChildDirected(bool childDirected);

        string GetBidderToken();
    }

    /// <summary>
    /// The matching public callbacks run off the main thread, so a handler must not touch most
    /// Unity engine APIs directly. Work such as updating UI has to be passed back to the main
    /// thread first.
    /// </summary>
    internal delegate void FBAdViewBridgeExternalCallback(Int32 uniqueId);

    /// <summary>
    /// Ad view bridge callback, not called on main thread.
    /// </summary>
    public delegate void FBAdViewBridgeCallback();

    internal delegate void FBAdViewBridgeErrorExternalCallback(Int32 uniqueId, string error);

    /// <summary>
    /// Ad view bridge error callback, not called on main thread.
    /// </summary>
	public delegate void FBAdViewBridgeErrorCallback(string error);

    /// <summary>
    /// Same shape as the ad view pair: a success form taking only the identifier and an error form
    /// that adds the error text. The native and rewarded video kinds below repeat this pattern.
    /// </summary>
    internal delegate void FBInterstitialAdBridgeExternalCallback(Int32 uniqueId);

    /// <summary>
    /// Interstitial ad bridge callback, not called on main thread.
    /// </summary>
    public delegate void FBInterstitialAdBridgeCallback();

    internal delegate void FBInterstitialAdBridgeErrorExternalCallback(Int32 uniqueId, string error);

    /// <summary>
    /// Interstitial ad bridge error callback, not called on main thread.
    /// </summary>
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    internal delegate void FBNativeAdBridgeExternalCallback(Int32 uniqueId);

    /// <summary>
    /// Native ad bridge callback, not called on main thread.
    /// </summary>
    public delegate void FBNativeAdBridgeCallback();

    internal delegate void FBNativeAdBridgeErrorExternalCallback(Int32 uniqueId, string error);

    /// <summary>
    /// Native ad bridge error callback, not called on main thread.
    /// </summary>
	public delegate void FBNativeAdBridgeErrorCallback(string error);

    internal delegate void FBRewardedVideoAdBridgeExternalCallback(Int32 uniqueId);

    /// <summary>
    /// Rewarded video ad bridge callback, not called on main thread.
    /// </summary>
    public delegate void FBRewardedVideoAdBridgeCallback();

    internal delegate void FBRewardedVideoAdBridgeErrorExternalCallback(Int32 uniqueId, string error);

    /// <summary>
    /// Rewarded video ad bridge error callback, not called on main thread.
    /// </summary>
	public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);
}
