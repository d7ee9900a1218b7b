/*
 * Gives static access to the player's saved level, experience and coins in SecurePrefs. A saved
 * flag chooses between two levelling schemes: a fixed 200 experience per level, or a per-level
 * requirement table read from a remote comma-separated string. AddExperience drives level-ups,
 * which update the rank missions and notify AppController.
 */
using UnityEngine;
using Five;

namespace Follower
{
	public static class UserData
	{
		public static long[] experienceRequiredData;
		public static bool initialized = false;
		public static bool usingNewLevelUpData = false;

		public static void Initialize()
		{
			string rawData = RemoteVars.Get<string>("player_experience", "level_up_data");
			string[] data = rawData.Split(',');
			
			experienceRequiredData = new long[data.Length];

			// An entry that fails to parse is left at 0 by TryParse.
			for (int i = 0; i < data.Length; i ++)
			{
				if (!long.TryParse(data[i], out experienceRequiredData[i]))
				{
				}
			}

			usingNewLevelUpData = SecurePrefs.GetBool("is_using_new_level_up_data");
			initialized = true;
		}

		public static int Level
		{
			get
			{
				if (usingNewLevelUpData)
				{
					return SecurePrefs.GetInt("user_level");
				}
				else
				{
					long experience = Experience;
					int level = (int)experience / 200;
					return level;
				}
			}
		}

		public static long Experience
		{
			get
			{
				return SecurePrefs.GetLong("user_exp");
			}
		}

		public static long ExperienceRequired
		{
			get
			{
				if (usingNewLevelUpData)
				{
					// Levels beyond the table reuse its last requirement.
					if (Level >= experienceRequiredData.Length)
					{
						return experienceRequiredData[experienceRequiredData.Length - 1];
					}
					else
					{
						return experienceRequiredData[Level];
					}
				}
				else
				{
					return 200;
				}
			}
		}

		public static long Coins
		{
			get
			{
				return SecurePrefs.GetLong("coins");
			}
		}

		public static int maxLevel = 6;
		public static void LevelUp()
		{
			int newLevel = 0;

			if (usingNewLevelUpData)
			{
				newLevel = SecurePrefs.AddInt("user_level", 1);
			}
			else
			{
				newLevel = (int)(Experience / 200);
			}

			LevelUpMission();
			AppController.Instance.OnLevelUp(newLevel);
		}

		public static void LevelUpMission()
		{
            MissionSet.Current.SetValue(Mission.Objective.ReachRankHotshot, Level);
            MissionSet.Current.SetValue(Mission.Objective.ReachRankVIP, Level);
            MissionSet.Current.SetValue(Mission.Objective.ReachRankSuperstar, Level);
            MissionSet.Current.SetValue(Mission.Objective.ReachRankWorldStar, Level);
            MissionSet.Current.SetValue(Mission.Objective.ReachRankIcon, Level);
            MissionSet.Current.SetValue(Mission.Objective.ReachRankLegend, Level);
        }

		public static long AddCoins(long coins)
		{
			return SecurePrefs.AddLong("coins", coins);
		}
		
		public static long AddExperience(int experience)
		{
			if (initialized == false)
			{
				Initialize();
			}

			long output = 0;

			// Here experience is the amount within the current level. The loop saves the remainder
			// before each LevelUp, which raises user_level, so ExperienceRequired is read afresh
			// for the next level. With requirements of 100 then 150, 80 + 200 becomes 180 at level
			// 1, then 30 at level 2. The positive check stops the loop on a zero requirement.
			if (usingNewLevelUpData)
			{
				long userExperience = Experience;
				long experienceAfter = userExperience + experience;

				while (ExperienceRequired > 0 && experienceAfter >= ExperienceRequired)
				{
					experienceAfter -= ExperienceRequired;
					SecurePrefs.SetLong("user_exp", experienceAfter);
					LevelUp();
				}
				SecurePrefs.SetLong("user_exp", experienceAfter);
			
				output = experienceAfter;
			}
			else
			{
				// Here experience is cumulative and the level derives from it. LevelUp runs at
				// most once per call, even when several levels are crossed, and 0 is returned.
				long currentExperience = Experience;
				int currentLevel = (int)currentExperience / 200;
				int afterLevel = (int)(currentExperience + experience) / 200;
				SecurePrefs.AddLong("user_exp", experience);

				if (currentLevel < afterLevel)
				{
					if (afterLevel > 0)
					{
						LevelUp();
					}
				}

				output = 0;
			}

			return output;
		}
	}
}
