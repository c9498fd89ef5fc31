/*
 * Owns the skin groups and the selected and used state of every skin, saved as full names in
 * encrypted PlayerPrefs. Init first initializes AchievementManager, because availability depends
 * on unlock state. It then marks the first skin of each group as selected and used, and applies
 * the saved lists on top. SelectSkin keeps one selected skin per group, raises onChangeSkin only
 * when the selection really changed, and always saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using HyperCasual.User.UI;

namespace HyperCasual.User
{
	public class SkinManager : SettingsObject<SkinManager>, IInitializable
	{
		[System.Serializable]
		public class ChangeSkinEvent : UnityEvent<Skin> {}

		public ChangeSkinEvent onChangeSkin = new ChangeSkinEvent();

		[SerializeField]
		private List<SkinGroup> skinGroups = new List<SkinGroup>();

		[SerializeField]
		private GameObject skinSelectorPrefab;

		[System.NonSerialized]
		private SkinSelector selector;

		[System.NonSerialized]
		private SkinData data;

		private const string SkinDataKey = "SkinDataKey";

		public List<SkinGroup> GetSkinGroups()
		{
			// A new list is returned so callers cannot reorder the manager's groups; the group
			// objects themselves are shared.
			return new List<SkinGroup>(skinGroups);
		}

		public void SetSkinGroups(List<SkinGroup> skinGroups)
		{
			// Re-initialising resets each group to its first skin; saved selections are not
			// reapplied here.
			this.skinGroups = skinGroups;
			InitSkins();
		}

		public void Init()
		{
			if (IsInitialized)
			{
				return;
			}

			IsInitialized = true;
			InitAchievements();
			InitSkins();
			LoadData();
		}

		private void InitAchievements()
		{
			AchievementManager.Instance.Init();
		}

		private void InitSkins()
		{
			foreach (var g in skinGroups)
			{
				var first = true;
				foreach (var skin in g.Skins)
				{
					// The first skin in each group is the starting choice and counts as already
					// used, so it never shows as new.
					skin.IsSelected = first;
					skin.IsUsed = first;
					first = false;

					skin.SetFullName(g.Part);
				}
			}
		}

		public SkinGroup GetSkinGroup(string part)
		{
			return skinGroups.Where(g => g.Part == part).FirstOrDefault();
		}

		public bool ContainsNew()
		{
			return skinGroups.Any(group => group.ContainsNew());
		}

		public bool SelectSkin(Skin skin)
		{
			if (skin == null || !skin.IsAvailable())
			{
				return false;
			}

			var group = GetSkinGroup(skin.Part);
			var changed = false;
			foreach (var s in group.Skins)
			{
				if (s == skin)
				{
					// changed stays false when the skin was already selected, so the event is
					// skipped but the save still happens.
					changed = !s.IsSelected;
					s.IsSelected = true;
					s.IsUsed = true;
				}
				else
				{
					s.IsSelected = false;
				}
			}

			if (changed && onChangeSkin != null)
			{
				onChangeSkin.Invoke(skin);
			}

			SaveData();
			return true;
		}

		public Skin GetSelectedSkin(string part)
		{
			var group = GetSkinGroup(part);
			if (group == null)
			{
				return null;
			}

			var skin = group.Skins.Where(s => s.IsSelected && s.IsAvailable()).FirstOrDefault();
			if (skin != null)
			{
				return skin;
			}

			// When the selected skin is not available, for example after its achievement was
			// relocked, the first default skin of the part is returned instead.
			return group.Skins.Where(s => s.IsDefault()).FirstOrDefault();
		}
		
		public IEnumerable<Skin> GetSkinsWithAchievement(AchievementBase achievement)
		{
			return skinGroups.SelectMany(group => group.Skins)
				.Where(skin => skin.Achievement == achievement);
		}

		public IEnumerable<Skin> GetUnlockedSkins(string part)
		{
			SkinGroup group = GetSkinGroup(part);
			if (group == null)
				return null;

			// Returns skins whose wrapped achievement is not yet achieved but whose skin data has
			// a prefab and allows trying. Each achievement is treated as an AchievementWrapper.
			return group.Skins.Where(s => {
				return s.Achievement != null && 
				!(s.Achievement as AchievementWrapper).NewAchievement.IsAchieved &&
				(s.Obj as global::SkinData).SkinPrefab != null &&
				(s.Obj as global::SkinData).CanTry;
			});
		}

		public Skin GetTournamentSkin()
		{
			SkinGroup group = GetSkinGroup("Character");
			if (group == null)
				return null;
			
			foreach (var s in group.Skins)
			{ 
				// global::SkinData is the top-level skin data type, not the private save class
				// below.
				if((s.Obj as global::SkinData).Tournament)
			    	return s;
			}
			return null;
		}

		public void TryConnectAchievementAndSkin(Skin skin, AchievementSystem.Achievement achievement)
		{
			(skin.Achievement as AchievementWrapper).NewAchievement = achievement;
		}

		public void ShowSelector()
		{
			selector = GetSelector();
			selector.Show();
		}

		public void HideSelector()
		{
			selector = GetSelector();
			selector.Hide();
		}

		private SkinSelector GetSelector()
		{
			if (selector == null)
			{
				// The selector is created from the prefab on first use and reused afterwards.
				var selectorObj = Instantiate(skinSelectorPrefab);
				selector = selectorObj.GetComponent<SkinSelector>();
			}
			return selector;
		}

		private void LoadData()
		{
			data = IOUtility.PlayerPrefs.LoadEncryptedObject<SkinData>(SkinDataKey);
			if (data == null)
			{
				data = new SkinData();
			}
			else
			{
				// Saved selections replace the defaults for their part, while saved used marks
				// only add to them.
				foreach (var selected in data.Selected)
				{
					var part = Skin.GetPart(selected);
					foreach (var skin in GetSkinGroup(part)?.Skins ?? new List<Skin>())
					{
						skin.IsSelected = (skin.FullName == selected);
					}
				}

				foreach (var used in data.Used)
				{
					var part = Skin.GetPart(used);
					foreach (var skin in GetSkinGroup(part)?.Skins ?? new List<Skin>())
					{
						if (skin.FullName == used)
						{
							skin.IsUsed = true;
						}
					}
				}
			}
		}

		private void SaveData()
		{
			// Both lists are rebuilt from scratch on every save, from the current flags of all
			// groups.
			data.Selected.Clear();
			data.Used.Clear();
			foreach (var group in skinGroups)
			{
				foreach (var skin in group.Skins)
				{
					if (skin.IsSelected)
					{
						data.Selected.Add(skin.FullName);
					}
					if (skin.IsUsed)
					{
						data.Used.Add(skin.FullName);
					}
				}
			}
			IOUtility.PlayerPrefs.SaveEncryptedObject(SkinDataKey, data);
		}

		[ContextMenu("Reset SkinData")]
		public void ResetData()
		{
			IOUtility.PlayerPrefs.DeleteEncryptedKey(SkinDataKey);
			data = new SkinData();
		}

		[Serializable]
		private class SkinData
		{
			public List<string> Selected = new List<string>();

			public List<string> Used = new List<string>();
		}
	}
}
