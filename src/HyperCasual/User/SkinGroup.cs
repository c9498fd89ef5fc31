/*
 * Groups the skins of one body part and sums up, for the UI, how many are available and whether
 * any is new.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace HyperCasual.User
{
	[System.Serializable]
	public class SkinGroup
	{
		public string Part;
		
		public List<Skin> Skins = new List<Skin>();

		public bool ContainsNew()
		{
			return Skins.Any(skin => skin.IsNew());
		}

		public string GetAvailableRatioText()
		{
			int max = Skins.Count;
			// An empty group yields empty text and a zero ratio instead of dividing by zero. 3 of
			// 8 available gives "3/8" and 0.375.
			if (max == 0)
			{
				return string.Empty;
			}
			int current = Skins.Count(s => s.IsAvailable());
			return string.Format("{0}/{1}", current, max);
		}

		public float GetAvailableRatio()
		{
			int max = Skins.Count;
			if (max == 0)
			{
				return 0;
			}
			int current = Skins.Count(s => s.IsAvailable());
			return current * 1f / max;
		}
	}
}
