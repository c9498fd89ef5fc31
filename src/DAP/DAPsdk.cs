/*
 * Declares banner placement and callback signatures for banner, video, interstitial, exit and DL
 * video ads, plus app-rater and notification bridge contracts.
 */
using UnityEngine;

namespace DAP
{
	/// <summary>
	/// Separate from AudienceNetwork.AdPosition, with Top at 0 and no custom option, so the two
	/// enums do not match by numeric value.
	/// </summary>
	public enum AdPosition
	{
		Top,    /**< Position serving the banner at the Top of the screen on the Android and iOS game scene */
		Bottom  /**< Position serving the banner at the Bottom of the screen on the Android and iOS game scene */
	}

	public delegate void DAPBannerAdCallback();
	public delegate void DAPBannerAdErrorCallback(string errorMessage);


	public delegate void DAPVideoAdNormalCallback();
	/// <summary>
	/// Video, interstitial and exit errors report an int code, while banner and DL video errors
	/// report a message string.
	/// </summary>
	public delegate void DAPVideoAdErrorCallback(int errorCode);
	public delegate void DAPVideoAdEndCallback(bool isSuccessfulView, bool isCallToActionClicked);

	public delegate void DAPInterstitialAdBridgeCallback();
	public delegate void DAPInterstitialAdErrorCallback(int errorCode);

	public delegate void DAPExitAdBridgeCallback();
	public delegate void DAPExitAdErrorCallback(int errorCode);

	public delegate void DAPDLVideoAdCallback();
	public delegate void DAPDLVideoAdErrorCallback(string errorMessage);

	internal interface IAppRaterBridge
	{
		void ShowRatingDialog();
		void SetFirstShowTime(int hours);
	}

	internal interface IDuAdNetworkBridge
	{
		void LoadNotification(int sid);
	}

	/// <remarks>
	/// The multipurpose method used to indicate the end of a notification.
	/// </remarks>
	public delegate void NotificationCallback(bool isSuccessfulView, bool isCallToActionClicked);
}
