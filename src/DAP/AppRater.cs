/*
 * The rating prompt. Calls go to the program's IAppRaterBridge, which shows the game's own rate
 * dialog once the first-show time has come.
 */
namespace DAP
{
	public static class AppRater
	{
		static readonly IAppRaterBridge bridge = new AppRaterBridge();

		public static void SetFirstShowTime(int hours)
		{
			bridge.SetFirstShowTime(hours);
		}

		public static void ShowRatingDialog()
		{
			bridge.ShowRatingDialog();
		}
	}
}
