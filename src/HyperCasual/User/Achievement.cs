/*
 * Defines a statistic-driven achievement. A designer-set type picks which UserDataManager counter
 * to read, and the achievement is complete when that counter, compared with the configured
 * operation, meets the target Value. The manager calls IsCompleted with fresh statistics. The UI
 * uses the description and progress methods, which read the same counters through GetCurrentValue.
 */
using UnityEngine;
using HyperCasual.Ads;

namespace HyperCasual.User
{
	public class Achievement : AchievementBase
	{
		/// <summary>
		/// Unity stores these as their numbers in saved assets, so renumbering a member changes
		/// which type existing assets refer to.
		/// </summary>
		public enum AchievementType
		{
			TotalGames = 2,
			TotalLoginDays = 12,
			ContinuousLoginDays = 13,
			BestScore = 21,
			TotalScore = 22,
			TotalContinueTimes = 32,
			BestExtensionParam = 101,
			TotalExtensionParam = 102,

			TournamentTimes = 200,
		}

		[SerializeField]
		private AchievementType type;

		[SerializeField]
		private Calculator.CompareOperation compare = Calculator.CompareOperation.GreaterThanOrEqualTo;

		private bool isUsedSpecialDescription = false;

		public override string GetKey(bool refresh = false)
		{
			// The key is cached in the inherited field and rebuilt only on refresh or when empty.
			// For BestScore with value 100 it is "BestScore_", then the short form of the compare
			// operation, then "_100". Extension types insert paramName after the type name.
			if (refresh || string.IsNullOrEmpty(key))
			{
				switch (type)
				{
				case AchievementType.BestExtensionParam:
				case AchievementType.TotalExtensionParam:
					key = string.Format("{0}_{1}_{2}_{3}", type.ToString(), paramName, Calculator.ToShortString(compare), value);
					break;
				default:
					key = string.Format("{0}_{1}_{2}", type.ToString(), Calculator.ToShortString(compare), value);
					break;
				}
			}
			return key;
		}

		public AchievementType Type
		{
			get { return type; }
		}

		public Calculator.CompareOperation Compare
		{
			get { return compare; }
		}

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			Achievement achievement = (Achievement)obj;
			// Equality uses type, compare and target only, not paramName. GetHashCode XORs the
			// same three, so equal objects hash alike.
			return this.Type == achievement.Type
				&& this.Compare == achievement.Compare
				&& this.Value == achievement.Value;
		}

		public override int GetHashCode()
		{
			return this.Type.GetHashCode()
				^ this.Compare.GetHashCode()
				^ this.Value.GetHashCode();
		}

		public override bool IsCompleted(int value, string key)
		{
			switch (type)
			{
			case AchievementType.BestExtensionParam:
			case AchievementType.TotalExtensionParam:
				// Extension achievements also require the reported key to equal paramName, so a
				// value for another parameter never completes them. The current statistic is
				// passed first and the target second.
				return key == paramName && Calculator.Calculate(value, this.Compare, this.Value);
			default:
				return Calculator.Calculate(value, this.Compare, this.Value);
			}
		}

		public override string GetDescription()
		{
			if (isUsedSpecialDescription)
			{
				return howToUnlockText;
			}
			switch (Type)
			{
			case AchievementType.TotalLoginDays:
				return string.Format("Play {0} days in total", Value);
			case AchievementType.ContinuousLoginDays:
				return string.Format("Play {0} consecutive days", Value);
			case AchievementType.BestScore:
				return string.Format("Score {0} points in a game", Value);
			case AchievementType.TotalScore:
				return string.Format("Score {0} points in total", Value);
			case AchievementType.BestExtensionParam:
				return string.Format("Complete {0} {1} in a game", Value, paramName);
			case AchievementType.TotalExtensionParam:
				return string.Format("Complete {0} {1} in total", Value, paramName);
			case AchievementType.TotalGames:
				return string.Format("Play {0} times", Value);
			case AchievementType.TotalContinueTimes:
				return string.Format("Continue {0} times in total", Value);
			default:
				// TournamentTimes and any unlisted type have no description.
				return string.Empty;
			}
		}

		public override string GetRatioText()
		{
			int current = GetCurrentValue(type);
			int max = Value;
			return string.Format("{0}/{1}", current, max);
		}

		public override float GetRatio()
		{
			if (IsUnlocked)
			{
				return 1.0f;
			}

			int current = GetCurrentValue(type);
			int max = Value;
			// Unlocked achievements report a full bar. Otherwise progress is current over target;
			// for example, 3 of 10 games gives 0.3.
			return current * 1.0f / max;
		}

		public int GetCurrentValue(AchievementType type)
		{
			switch (type)
			{
			case AchievementType.TotalLoginDays:
				return UserDataManager.Instance.GetTotalLoginDays();
			case AchievementType.ContinuousLoginDays:
				return UserDataManager.Instance.GetContinuousLoginDays();
			case AchievementType.BestScore:
				return UserDataManager.Instance.GetBestScore();
			case AchievementType.TotalScore:
				return UserDataManager.Instance.GetTotalScore();
			case AchievementType.BestExtensionParam:
				return UserDataManager.Instance.GetBestValue(paramName);
			case AchievementType.TotalExtensionParam:
				return UserDataManager.Instance.GetTotalValue(paramName);
			case AchievementType.TotalGames:
				return UserDataManager.Instance.GetTotalGames();
			case AchievementType.TournamentTimes:
				return UserDataManager.Instance.getTournamentTimes();
			case AchievementType.TotalContinueTimes:
				return UserDataManager.Instance.GetTotalContinues();
			default:
				// Types without a mapped counter read as -1.
				return -1;
			}
		}
	}
}
