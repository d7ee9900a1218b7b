/*
 * Checks player progress: experience levels and rank names, coin totals, mission counts advanced
 * by matches and by the holiday and winter events, and cosmetics unlocked by completed missions.
 * Matches are started and awaited through the MatchTests helpers. MissionValue reads a mission's
 * current count from the live mission set.
 */
using System.Linq;
using Five;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Follower.Tests
{
    public class ProgressTests
    {
        static float MissionValue(string id) { return MissionSet.Current.GetData(id).value; }

        [Fact]
        public void ExperienceLevelsUpWithItsRankAndCoinsAddAndSpend()
        {
            using (var play = new Play())
            {
                play.Run("wait 3");
                // 150 experience is not enough for a level-up, so AddExperience returns 0 and the
                // level stays 0.
                Assert.Equal(0, UserData.AddExperience(150));
                Assert.Equal(0, UserData.Level);
                // The total of 250 reaches level 1, which the panel shows as "2".
                UserData.AddExperience(100);
                Assert.Equal(1, UserData.Level);
                Assert.Contains("AppController: level 2, rank " + AppController.Instance.GetRankName(1), play.Log.ToString());
                play.Run("wait 1");
                Assert.Equal("2", PanelExperience.Instance.levelValue.text);
                Assert.Equal("Hotshot", PanelExperience.Instance.textRankName.text);
                // AddCoins returns the new balance: 0 + 120 = 120, then 120 - 100 = 20.
                Assert.Equal(120L, UserData.AddCoins(120));
                Assert.Equal(20L, UserData.AddCoins(-100));
                // the per-level table with a level that needs no experience: the experience is kept, no endless level-ups
                MatchTests.Remote("player_experience", "level_up_data", "100,0");
                SecurePrefs.SetBool("is_using_new_level_up_data", true);
                // Initialize runs again so that UserData reads the remote table under the new
                // flag.
                UserData.Initialize();
                UserData.AddExperience(150);                      // 250 + 150: level 1 for 100, then level 1 asks for 0
                Assert.Equal(1, UserData.Level);
                // The level-up to level 1 costs 100 of the 400, leaving 300, and the zero entry
                // does not make it level up again.
                Assert.Equal(300, UserData.Experience);
                SecurePrefs.SetBool("is_using_new_level_up_data", false);
                // The flag is switched back and UserData is initialized again, so the remote table
                // no longer applies to later reads in this session.
                UserData.Initialize();
            }
        }

        [Fact]
        public void AMatchAdvancesTheMissionsAndACompletedOneUnlocksItsCosmetic()
        {
            using (var play = new Play())
            {
                MatchTests.Play(play, 0, 10);
                MatchTests.WaitForEnd(play, "classic_play");
                Assert.Equal(1f, MissionValue("cosmetic_11"));   // Play3TimesInClassicMode
                Assert.Equal(1f, MissionValue("cosmetic_8"));    // Play20Times
                // The count is also written to the saved mission data.
                Assert.Contains("\"objective\":39,\"value\":1", SecurePrefs.GetString("mission_data"));
                UserData.AddExperience(200);                     // as the result screen credits a level's worth
                Assert.True(MissionSet.Current.IsCompleted("cosmetic_7"));   // ReachRankHotshot
                Assert.True(Cosmetics.IsUnlocked("cosmetic_7"));
                play.Run("click ResultClassicController.Continue", "wait 5");
                // Continuing from the result screen shows the cosmetic unlocked by the completed
                // mission.
                Assert.True(SceneManager.GetSceneByName(Global.SceneNewCosmeticPopup).isLoaded);
            }
        }

        [Fact]
        public void HolidayMissionsResetOnANewDay()
        {
            using (var play = new Play())
            {
                play.Run("wait 3");
                var holiday = HolidayEventController.Instance;
                // The holiday event is active on a new save and starts at day 0.
                Assert.True(holiday.IsActive);
                Assert.Equal(0, holiday.DayCount);
                holiday.MissionPlayGame();                        // day 0: play 3 games
                Assert.Equal(1f, MissionValue("holiday_event_0"));
                // The count is saved before the restart so that the reset, not a lost save, is
                // what clears it.
                MissionSet.Save();
                // Moving the next reset an hour into the past makes the next start see a new day.
                SecurePrefs.SetLong("holiday_event_next_reset", System.DateTime.Now.AddHours(-1).Ticks);
                play.Restart();
                play.Run("wait 1");
                Assert.Equal(1, HolidayEventController.Instance.DayCount);
                Assert.Equal(0f, MissionValue("holiday_event_0"));
                // The reset schedules the next one in the future, in local time.
                Assert.True(SecurePrefs.GetLong("holiday_event_next_reset") > System.DateTime.Now.Ticks);
            }
        }

        [Fact]
        public void SnowmenOfTheWinterEventCountTowardTheirMission()
        {
            using (var play = new Play())
            {
                SecurePrefs.SetString("user_map_scene_name", "Level3");   // the winter map, equipped
                MatchTests.Play(play, 0, 30);
                // The winter map spawns snowmen during the match.
                var snowmen = Object.FindObjectsOfType<SnowmanComponent>();
                Assert.NotEmpty(snowmen);
                play.Run("wait 2");
                // The human player is moved onto a snowman, which the next frame collects.
                Object.FindObjectsOfType<Player>().First(p => !p.IsBot).transform.position = snowmen[0].transform.position;
                play.Run("wait 1");
                Assert.True(MissionValue("cosmetic_40") >= 1f);   // Collect50SnowmanInClassic
            }
        }
    }
}
