/*
 * Adapts an AchievementSystem.Achievement to the AchievementBase contract so skins can refer to
 * it. Key, description, unlock state and progress all come from NewAchievement. IsCompleted is
 * always false, so statistic checks never unlock it.
 */
using UnityEngine;

namespace HyperCasual.User
{
	[CreateAssetMenu(fileName = "AchievementWrapper", menuName = "Snowballio/Create Achievement")]
	public class AchievementWrapper : AchievementBase
	{
		public AchievementSystem.Achievement NewAchievement;

		public override string GetKey(bool refresh = false)
		{
			return NewAchievement.Key;
		}

		public override string GetDescription()
		{
			return NewAchievement.Description;
		}

		public override bool IsUnlocked
		{
			get
			{
				return NewAchievement.IsAchieved;
			}
		}

		public override float GetRatio()
		{
			return NewAchievement.Ratio;
		}

		public override string GetRatioText()
		{
			return NewAchievement.RatioText;
		}

		public override bool IsCompleted(int value, string key)
		{
			return false;
		}
	}
}
