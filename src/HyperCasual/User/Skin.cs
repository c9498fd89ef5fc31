/*
 * Describes one skin and the optional achievement that gates it. A skin with no achievement is a
 * default and always available. IsNew marks an available skin that has never been used.
 */
using UnityEngine;

namespace HyperCasual.User
{
	[System.Serializable]
	public class Skin
	{
		public AchievementBase Achievement;

		public string FullName { get; private set; }

		public string Name { get; private set; }

		public string Part { get; private set; }

		public bool IsSelected { get; set; }

		public bool IsUsed { get; set; }

		public Object Obj;

		public Sprite Thumbnail;

		public void SetFullName(string part)
		{
			Part = part;
			Name = !Obj ? "NULL" : Obj.name;
			// Part "Character" and object "Hat01" give "Character/Hat01"; a missing object gives
			// "Character/NULL".
			FullName = string.Format("{0}/{1}", Part, Name);
		}

		public static string GetPart(string name)
		{
			// Returns the text before the first '/', which is the part of a full name.
			return name.Split('/')[0];
		}

		public string GetAchievementText()
		{
			if (Achievement == null)
				return string.Empty;

			return string.Format("{0}", Achievement.GetDescription());
		}

		public bool IsDefault()
		{
			return Achievement == null;
		}

		public bool IsAvailable()
		{
			return IsDefault() || Achievement.IsUnlocked;
		}

		public bool IsNew()
		{
			return IsAvailable() && !IsUsed;
		}
	}
}
