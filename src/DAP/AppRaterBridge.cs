/*
 * The program's rating bridge. SetFirstShowTime keeps the time, now plus the given hours, from
 * which the dialog may show, in PlayerPrefs; ShowRatingDialog opens the game's rate dialog through
 * RateManager only once that time has come.
 */
using System;
using HyperCasual;
using HyperCasual.Store.Rate;
using UnityEngine;

namespace DAP
{
	internal class AppRaterBridge : IAppRaterBridge
	{
		const string FirstShowTimeKey = "AppRaterFirstShowTime";

		public void SetFirstShowTime(int hours)
		{
			PlayerPrefs.SetString(FirstShowTimeKey, DateTime.Now.AddHours(hours).Ticks.ToString());
		}

		public void ShowRatingDialog()
		{
			if (DateTime.Now.Ticks >= long.Parse(PlayerPrefs.GetString(FirstShowTimeKey, "0")))
			{
				SettingsObject<RateManager>.Instance.ShowRateDialog();
			}
		}
	}
}
