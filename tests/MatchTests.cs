/*
 * End-to-end match tests. Each test starts the game in a Play harness, accepts the consent screen,
 * saves the game mode in SecurePrefs and shortens the match by writing Swrve user resources. It
 * then starts loading from the menu. WaitForEnd polls the mode's saved play counter until the
 * match is counted, then allows time for the result screen, where the test clicks result buttons
 * and checks scenes, coins, experience and saved values. Remote values are written before the
 * match reaches the point where the game reads them; for example, match times are set before
 * loading, and result options before the match ends.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Five;
using SwrveUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Follower.Tests
{
    // Matches from the menu's Play, shortened through the remote settings (Swrve's user resources) the game reads.
    public class MatchTests
    {
        internal static void Remote(string group, string key, object value)
        {
            // Replaces the whole group, so the group keeps only this one key. The value is stored
            // through ToString, so a time of 25 becomes "25".
            SwrveComponent.Instance.SDK.ResourceManager.UserResources[group] = new Dictionary<string, string> { { key, value.ToString() } };
        }

        /// <summary>
        /// Looks the scene up by name; a scene that cannot be found counts as not loaded.
        /// </summary>
        static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

        /// <summary>
        /// First throws if every player is a bot.
        /// </summary>
        static Player Human() { return Object.FindObjectsOfType<Player>().First(p => !p.IsBot); }

        // From a new player's menu to a running match of this mode (0 Classic, 1 Solo, 2 Stay, as the mode screen saves it).
        internal static void Play(Play play, int mode, float seconds)
        {
            play.Run("wait 3", "press ACCEPT ALL", "wait 1");
            SecurePrefs.SetInt("user_game_mode", mode);
            // Both the Classic and the Solo time are set whatever the mode, so one helper serves
            // every test.
            Remote("game_time_classic", "time", seconds);
            Remote("game_time_solo", "time", seconds);
            play.Run("click MenuController.LoadLoadingScene", "wait 8");
        }

        // Waits for the end of the match (its play count saved), then for the result screen to show.
        internal static void WaitForEnd(Play play, string playCount, int plays = 1, int seconds = 150)
        {
            // Polls one simulated second at a time, for at most the given seconds, until the
            // counter reaches the expected plays. The assertion fails if time ran out. For
            // example, with classic_play preset to 1, plays = 2 waits for exactly one new match.
            for (var i = 0; i < seconds && SecurePrefs.GetInt(playCount) < plays; i++) play.Run("wait 1");
            Assert.Equal(plays, SecurePrefs.GetInt(playCount));
            // Six more seconds allow the result screen to appear after the counter is saved.
            play.Run("wait 6");
        }

        [Fact]
        public void ClassicMatchEndsOnTheTimerAndCreditsTheRanksReward()
        {
            using (var play = new Play())
            {
                // Presetting classic_play to 1 makes this match the second one, so WaitForEnd
                // below waits for 2.
                SecurePrefs.SetInt("classic_play", 1);   // one match played before, and won
                SecurePrefs.SetInt("acc_classic", 1);
                Play(play, 0, 25);
                Assert.True(Loaded(Global.SceneGame) && Loaded("Level1") && !Loaded(Global.SceneMenu));
                var players = Object.FindObjectsOfType<Player>();
                // The number of spawned players must equal the remote total_player value.
                Assert.Equal(RemoteVars.Get<int>("total_player_classic", "total_player"), players.Length);
                play.Run("wait 2");
                var start = Human().transform.position;
                play.Run("drag 200 0 1");
                Assert.True(Vector3.Distance(Human().transform.position, start) > 1f);
                // The largest crowd now is compared with the largest crowd after ten seconds, to
                // show that followers are being gathered.
                var most = players.Max(p => p.FollowersCount);
                play.Run("wait 10");
                Assert.True(Object.FindObjectsOfType<Player>().Max(p => p.FollowersCount) > most);
                // Reads the private targetSpawnPosition through reflection. The Distinct count
                // shows that no two bots share a target.
                var target = typeof(NPC).GetField("targetSpawnPosition", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                var bots = Object.FindObjectsOfType<NPC>();
                Assert.True(bots.Length > 1 && bots.Select(bot => target.GetValue(bot)).Distinct().Count() == bots.Length);   // each bot its own start area
                WaitForEnd(play, "classic_play", 2);
                // With one earlier win saved, the rate after two matches is at least 0.5, whether
                // this match is won or lost, and it must equal the saved wr_classic_play.
                Assert.True(Object.FindObjectOfType<ClassicFlowController>().GetWinRate() >= 0.5f);
                Assert.Equal(SecurePrefs.GetFloat("wr_classic_play"), Object.FindObjectOfType<ClassicFlowController>().GetWinRate());
                play.Run("screen");
                // For a new player, the whole coin balance equals the total saved under tk_coin.
                Assert.True(UserData.Coins > 0 && UserData.Coins == SecurePrefs.GetLong("tk_coin"));
                Assert.True(UserData.Experience > 0);
                Assert.Contains("Rank/Value: ", play.Log.ToString());
                play.Run("click ResultClassicController.Continue", "wait 4");
                Assert.True(Loaded(Global.SceneMenu) && !Loaded(Global.SceneGame));
                // After returning to the menu, the coin panel text must show the same balance.
                Assert.Equal(UserData.Coins.ToString(), PanelCoin.Instance.valueText.text);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void UnderACommaDecimalLocaleTheMatchReadsTheRemoteSpeeds()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, while the remote speed list separates entries
            // with commas and uses dots for decimals. Getting 0.96 here shows the list is parsed
            // independently of the culture. The finally block restores the culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (var play = new Play())
                {
                    Play(play, 0, 30);
                    Assert.Equal(0.96f, Human().levelUpData[1].percentageFromBaseSpeed);   // player_speed/level "1,0.96,..."
                    Assert.Empty(EngineLoop.Exceptions);
                }
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void APlayerWithoutHairOrClothesGathersAndBotsDetourAndFleeWhereAimed()
        {
            using (var play = new Play())
            {
                play.Run("wait 3");
                // the player wears a cosmetic that comes with neither hair nor clothes mesh
                SecurePrefs.SetString(Global.UserEquippedCosmetic, "cosmetic_2");
                // With both prefabs removed from the harness's table, Resources.Load returns null,
                // as the next assertion confirms.
                EngineLoop.Prefabs.Remove(Global.PathHairPlayerMesh + "hair_2");
                EngineLoop.Prefabs.Remove(Global.PathClothePlayerMesh + "clothes_2");
                Assert.Null(Resources.Load<GameObject>(Global.PathClothePlayerMesh + "clothes_2"));
                Play(play, 0, 30);

                // a bot that runs away heads for the point it flees to
                var bot = Object.FindObjectsOfType<NPC>().OrderBy(npc => npc.PlayerInstance.FollowersCount).First();
                // The flee point lies 5 units closer to the world origin along the bot's position
                // direction. For a bot at (10,0,0), that is (5,0,0).
                var flee = bot.transform.position - bot.transform.position.normalized * 5f;
                bot.state = StateID.Runaway;
                bot.EnablePathCalculation();
                bot.GetPath(flee);
                // The path must end exactly at the flee point, flattened to y = 0.
                Assert.Equal(new Vector3(flee.x, 0f, flee.z), bot.Path.corners.Last());

                // a detour from a target past the map's left edge is as long as the way to it, and stays on the map
                var half = LevelController.Instance.boundaryObjects[1].transform.position.x;
                // The target lies 0.5 past the left edge. From (-half+2, -half+3) it is sqrt(2.5²
                // + 2.5²) ≈ 3.536 away, and the detour must keep that same distance while staying
                // inside ±half.
                Vector3 from = new Vector3(-half + 2f, 0f, -half + 3f), target = new Vector3(-half - 0.5f, 0f, -half + 0.5f);
                var detour = LevelController.Instance.AvailablePath(target, from);
                Assert.True(Mathf.Abs(detour.x) < half && Mathf.Abs(detour.z) < half);
                Assert.Equal(Vector3.Distance(target, from), Vector3.Distance(detour, from), 3);

                var count = Human().FollowersCount;
                // Puts the human on a follower with no leader. After one second the crowd must
                // have grown, and the failure message lists any recorded exceptions.
                Human().transform.position = Object.FindObjectsOfType<FollowerComponent>().First(f => f.currentLeader == null).transform.position;
                play.Run("wait 1");
                Assert.True(Human().FollowersCount > count, string.Join("\n", EngineLoop.Exceptions));
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void PlayAgainStartsANewMatchFromTheResult()
        {
            using (var play = new Play())
            {
                Play(play, 0, 8);
                // Written after the match has started. The result is expected to read it and offer
                // PlayAgain.
                Remote("result_change_scene_type", "scene_type", 1);
                WaitForEnd(play, "classic_play");
                // PlayAgain reloads the game without passing through the menu, so the next match
                // raises classic_play to 2.
                play.Run("click ResultClassicController.PlayAgain", "wait 6");
                Assert.True(Loaded(Global.SceneGame) && !Loaded(Global.SceneMenu));
                WaitForEnd(play, "classic_play", 2);
            }
        }

        [Fact]
        public void KilledEarlyTheRevivePopupAsksForCoinsOrEndsTheMatch()
        {
            using (var play = new Play())
            {
                Play(play, 0, 60);
                var human = Human();
                human.KillPlayer();   // as a bigger crowd takes the player's last follower
                // With zero coins, the coin revive logs "Not enough coins!", and pressing Ok
                // closes that message.
                play.Run("wait 1", "click ClassicFlowController.OnReviveByCoinClicked");
                Assert.Contains("Not enough coins!", play.Log.ToString());
                play.Run("press Ok");
                // A balance of 25 drops to 5 after the revive, so a coin revive costs 20 here.
                UserData.AddCoins(25);
                play.Run("click ClassicFlowController.OnReviveByCoinClicked", "wait 1");
                Assert.Equal(5, UserData.Coins);
                Assert.True(human.gameObject.activeSelf);
                // The revived player is active again and classic_play is still 0, so the match has
                // not ended.
                Assert.Equal(0, SecurePrefs.GetInt("classic_play"));
                human.KillPlayer();   // one revive a match: killed again, it ends
                // The test gives only 20 seconds, since the match must end soon after the second
                // death.
                WaitForEnd(play, "classic_play", 1, 20);
            }
        }

        [Fact]
        public void TheReviveCountdownRunsOutAndEndsTheMatch()
        {
            using (var play = new Play())
            {
                Play(play, 0, 60);
                Human().KillPlayer();
                // Three seconds after the death with no choice made, the match is not counted yet;
                // it must then end within 20 seconds.
                play.Run("wait 3");
                Assert.Equal(0, SecurePrefs.GetInt("classic_play"));
                WaitForEnd(play, "classic_play", 1, 20);
            }
        }

        [Fact]
        public void WithFewerPlayersThanRankRowsARevivalWithNoFreePlaceEndsTheMatch()
        {
            using (var play = new Play())
            {
                play.Run("wait 3");
                // Set before Play so that the match spawns exactly 3 players.
                Remote("total_player_classic", "total_player", 3);
                Play(play, 0, 60);
                Assert.Equal(3, Object.FindObjectsOfType<Player>().Length);
                var human = Human();
                human.KillPlayer();
                play.Run("wait 1");
                // every place a revived player may take is crowded
                var bot = Object.FindObjectsOfType<Player>().First(p => p.IsBot);
                // Replaces every spawn place with one circle of radius 10 around a bot. The ad
                // revive then finds no free place, and the match ends with the human still
                // inactive.
                LevelController.Instance.playersSpawnerPosition = new List<LevelController.PlayerSpawnerPosition>
                    { new LevelController.PlayerSpawnerPosition { center = bot.transform.position, radius = 10f } };
                play.Run("click ClassicFlowController.OnReviveByAdsClicked");
                WaitForEnd(play, "classic_play", 1, 20);
                Assert.False(human.gameObject.activeSelf);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void AGiftBoxFoundShowsTheChestScreenBeforeTheResult()
        {
            using (var play = new Play())
            {
                Play(play, 0, 12);
                // ResultClassic loads hidden as the match starts; the Chest screen runs before it shows
                var resultShown = new List<bool>();
                // Reads whether the result screen's background is active.
                System.Func<bool> shown = () => ResultClassicController.Instance.userInterface.background.gameObject.activeSelf;
                // Records the result screen's visibility when the Chest scene loads and when it
                // unloads. Two false values mean the result stayed hidden throughout the chest
                // screen.
                SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Chest") resultShown.Add(shown()); };
                SceneManager.sceneUnloaded += scene => { if (scene.name == "Chest") resultShown.Add(shown()); };
                Assert.Equal(5, Object.FindObjectsOfType<ChestComponent>().Length);   // one on each of the map's five places
                var chest = Object.FindObjectsOfType<ChestComponent>().First();
                // Moving the human onto a chest opens it: the log shows the gift text, and no
                // ChestComponent remains afterwards.
                Human().transform.position = chest.transform.position;
                play.Run("wait 1");
                Assert.Contains("GIFT BOX FOUND!", play.Log.ToString());
                Assert.Empty(Object.FindObjectsOfType<ChestComponent>());
                WaitForEnd(play, "classic_play");
                Assert.Equal(new[] { false, false }, resultShown);
                Assert.True(shown());
            }
        }

        [Fact]
        public void AFirstResultOffersTheTutorialFreeSpinThatOpensGacha()
        {
            using (var play = new Play())
            {
                Play(play, 0, 8);
                WaitForEnd(play, "classic_play");
                // The first result offers the tutorial spin. Clicking it clears user_first_gacha
                // and leaves both the menu and the gacha scene loaded.
                play.Run("click ResultClassicController.TutorialFreeSpin", "wait 5");
                Assert.False(SecurePrefs.GetBool("user_first_gacha"));
                Assert.True(Loaded(Global.SceneMenu) && Loaded(Global.SceneGacha));
            }
        }

        [Fact]
        public void AfterTheTutorialTheResultOffersAFreeSkinThenADoubleRewardInTurn()
        {
            using (var play = new Play())
            {
                Play(play, 0, 8);
                // With the tutorial flag cleared and reward_type 1, the result offers a free skin.
                SecurePrefs.SetBool("user_first_gacha", false);   // the tutorial spin already taken
                Remote("result_reward_type", "reward_type", 1);
                WaitForEnd(play, "classic_play");
                play.Run("click ResultClassicController.FreeSkin", "wait 4");
                var skin = SecurePrefs.GetString("user_equipped_cosmetic");
                // The skin is equipped and unlocked, and its user_cosmetic_ flag stays false.
                Assert.True(Loaded(Global.SceneMenu) && Cosmetics.IsUnlocked(skin) && !SecurePrefs.GetBool("user_cosmetic_" + skin));
                // tk_coin grows by each match's earnings. If it is 40 now and 90 after the second
                // match, the double reward must add 50.
                var earned = SecurePrefs.GetLong("tk_coin");
                play.Run("click MenuController.LoadLoadingScene", "wait 8");
                WaitForEnd(play, "classic_play", 2);
                var coins = UserData.Coins;
                play.Run("click ResultClassicController.DoubleReward", "wait 3");
                Assert.Equal(coins + SecurePrefs.GetLong("tk_coin") - earned, UserData.Coins);
                // The double reward leaves the equipped skin unchanged.
                Assert.Equal(skin, SecurePrefs.GetString("user_equipped_cosmetic"));
            }
        }

        [Fact]
        public void SoloMatchRewardsByFollowerThresholdsAndSavesTheBest()
        {
            using (var play = new Play())
            {
                Play(play, 1, 10);
                // A Solo match spawns only the human player.
                Assert.Single(Object.FindObjectsOfType<Player>());
                // scene_type 1 makes the first result offer PlayAgain; it is set back to 0 before
                // the second match so the second result offers Continue.
                Remote("result_change_scene_type", "scene_type", 1);
                WaitForEnd(play, "solo_play");
                play.Run("click ResultSoloController.PlayAgain", "wait 6");
                Assert.True(Loaded(Global.SceneGame) && !Loaded(Global.SceneMenu));
                Remote("result_change_scene_type", "scene_type", 0);
                WaitForEnd(play, "solo_play", 2);
                var winRate = Object.FindObjectOfType<SoloFlowController>().GetWinRate();   // the average of the two matches' progress
                // The rate must be above 0 and below the value saved as acc_solo, and equal to the
                // saved wr_solo_play.
                Assert.True(winRate > 0f && winRate < SecurePrefs.GetFloat("acc_solo"));
                Assert.Equal(SecurePrefs.GetFloat("wr_solo_play"), winRate);
                // The best follower count is saved, then shown on the menu's HighScore text as
                // "SOLO MODE - BEST : n".
                var best = SecurePrefs.GetInt("user_best_solo_score_follower");
                Assert.True(best > 0);
                Assert.True(UserData.Coins > 0 && UserData.Experience > 0);
                play.Run("click ResultSoloController.Continue", "wait 4");
                Assert.True(Loaded(Global.SceneMenu));
                Assert.Equal("SOLO MODE - BEST : " + best, Object.FindObjectsOfType<TMPro.TMP_Text>().First(t => t.name == "HighScore").text);
            }
        }

        [Fact]
        public void StayMatchRunsTheStayRulesToTheClassicResult()
        {
            using (var play = new Play())
            {
                SecurePrefs.SetInt("classic_play", 1);   // one match played before, and won
                SecurePrefs.SetInt("acc_classic", 1);
                // Mode 2 runs a StayFlowController instead of a ClassicFlowController, but with
                // more than one player.
                Play(play, 2, 15);
                Assert.NotNull(Object.FindObjectOfType<StayFlowController>());
                Assert.Null(Object.FindObjectOfType<ClassicFlowController>());
                Assert.True(Object.FindObjectsOfType<Player>().Length > 1);
                // Three seconds later the Stay game timer must have gone down.
                var timer = Object.FindObjectOfType<StayFlowController>().gameTimer;
                play.Run("wait 3");
                Assert.True(Object.FindObjectOfType<StayFlowController>().gameTimer < timer);
                Human().KillPlayer();   // out of the Stay match: it ends, into ResultClassic
                WaitForEnd(play, "classic_play", 2);
                // One earlier win and this lost match give 1 win out of 2, which is 0.5.
                Assert.Equal(0.5f, Object.FindObjectOfType<StayFlowController>().GetWinRate());
                play.Run("screen");
                Assert.Contains("Rank/Value: ", play.Log.ToString());
                Assert.True(UserData.Coins > 0 && UserData.Coins == SecurePrefs.GetLong("tk_coin"));
                play.Run("click ResultClassicController.Continue", "wait 4");
                Assert.True(Loaded(Global.SceneMenu) && !Loaded(Global.SceneGame));
                Assert.Empty(EngineLoop.Exceptions);
            }
        }
    }
}
