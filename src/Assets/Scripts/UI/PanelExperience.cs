/*
 * Shows the player's level, rank badge and name, experience text and a progress slider, and keeps
 * them in step with stored experience. Enabled panels register in a static list, and Instance
 * returns the one enabled last. Each frame, Update subtracts the base class's pending amount from
 * the stored value and redraws through UpdateUI only when the result differs from the last one
 * shown. Show animates a gain with DOTween instead.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Five;

namespace Follower
{
	public class PanelExperience : PanelCurrency
	{
		public RectTransform transform;
		public TextMeshProUGUI levelValue;
		public TextMeshProUGUI textExperience;
		public TextMeshProUGUI textRankName;
		public TextMeshProUGUI textRankNameShadow;
		public Image rank;
		public Slider sliderProgress;
		public Sprite[] rankSprites;

		/// <summary>
		/// Registers this panel for Instance, and falls back to this object's own RectTransform
		/// when none was assigned.
		/// </summary>
		private void OnEnable()
		{
			activePanelExperiences.Add(this);
			if (transform == null)
			{
				transform = GetComponent<RectTransform>();
			}
		}

		private void OnDisable()
		{
			activePanelExperiences.Remove(this);
		}

		private static List<PanelExperience> activePanelExperiences = new List<PanelExperience>();
		/// <summary>
		/// Returns the most recently enabled panel still active, or null when none is enabled.
		/// </summary>
		public static PanelExperience Instance
		{
			get
			{
				if (activePanelExperiences.Count == 0)
				{
					return null;
				}

				return activePanelExperiences[activePanelExperiences.Count - 1];
			}
		}

		protected override long GetCurrentValue()
		{
			return UserData.Experience;
		}

		public void Initialize(long experiencePlayer)
		{
			UpdateUI(experiencePlayer);
		}

		public void Initialize(int playerLevel, int playerProgress, int nextLevelRequirement)
		{
			levelValue.text = playerLevel.Format();
			sliderProgress.value = (float)playerProgress / nextLevelRequirement;
		}

		/// <summary>
		/// Uses the fixed rule of 200 per level. For 350 experience and a gain of 100, progress is
		/// 150, so the bar starts at 0.75. It fills to 1, then shows level 3 and animates from 0 to
		/// 250 % 200 / 200 = 0.25. Only one level boundary is animated, however many levels the
		/// gain spans.
		/// </summary>
		public void Show(long experiencePlayer, int experienceGain)
		{
			int currentLevel = (int)experiencePlayer / 200;
			int levelAfterGain = (int)(experiencePlayer + experienceGain) / 200;
			
			long currentProgress = experiencePlayer % 200;
			int experienceAfterGain = (int)currentProgress + experienceGain;

			UpdateUI(experiencePlayer);
			sliderProgress.value = (float)currentProgress / 200.0f;

			bool isSameLevel = currentLevel == levelAfterGain;
			if (isSameLevel)
			{
				sliderProgress.DOValue(experienceAfterGain / 200f, 1f);
			}
			else
			{
				sliderProgress.DOValue(1f, 0.5f).OnComplete(() => 
				{
					UpdateRank(levelAfterGain);
					levelValue.text = (levelAfterGain + 1).Format();
					sliderProgress.DOKill();
					sliderProgress.value = 0f;
					sliderProgress.DOValue(experienceAfterGain % 200f / 200.0f, 0.5f);
				});
			}
		}

		public void UpdateUI(long experiencePlayer)
		{
			// The level-table path divides raw experience by the current level's requirement,
			// while the fixed path uses the remainder within each 200-point level. Levels are
			// stored from 0 and shown from 1.
			if (UserData.usingNewLevelUpData)
			{
				int level = UserData.Level;
				long experienceRequired = UserData.ExperienceRequired;

				UpdateRank(level);
				levelValue.text = (level + 1).Format();
				sliderProgress.value = (float)experiencePlayer / (float)experienceRequired;
				textExperience.text = experiencePlayer + "/" + experienceRequired;
			}
			else
			{
				int level = (int)(experiencePlayer / 200);
				UpdateRank(level);
				levelValue.text = (level + 1).Format();
				sliderProgress.value = ((float)(experiencePlayer % 200) / 200.0f);
				textExperience.text = (experiencePlayer % 200) + "/" + 200;
			}
		}

		public void UpdateRank(int level)
		{
			// Levels past the last sprite keep the last one.
			Sprite rankAchieved = rankSprites[0];

			if (level > rankSprites.Length - 1)
			{
				rankAchieved = rankSprites[rankSprites.Length - 1];
			}
			else
			{
				rankAchieved = rankSprites[level];
			}

			rank.sprite = rankAchieved;

			textRankName.text = AppController.Instance.GetRankName(level);
			textRankNameShadow.text = AppController.Instance.GetRankName(level);
		}

		public void Update()
		{
			long compareValue = GetCurrentValue() - valueToBeAdded;
			if (lastValue != compareValue)
			{
				lastValue = compareValue;
				UpdateUI(lastValue);
			}
		}
	}
}
