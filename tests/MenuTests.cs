/*
 * Checks the menu a new player sees after the first three seconds, the player name kept across a
 * restart, and the Play button's path through the Loading scene into the game and the equipped
 * map.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Five;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Follower.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Matches on the object's name alone and takes the first match, so it suits only names
        /// that appear once in the scene.
        /// </summary>
        static string Text(string objectName)
        {
            return Object.FindObjectsOfType<TMP_Text>().First(t => t.name == objectName).text;
        }

        [Fact]
        public void StartShowsANewPlayersMenu()
        {
            using (var play = new Play())
            {
                play.Run("wait 3");
                Assert.True(SceneManager.GetSceneByName(Global.SceneMenu).isLoaded);
                // A new save gets a generated name of "Player" followed by digits.
                Assert.Matches(new Regex("^Player[0-9]+$"), Object.FindObjectOfType<TMP_InputField>().text);
                Assert.Equal("CLASSIC MODE - BEST : 0", Text("HighScore"));
                Assert.Equal("0", PanelCoin.Instance.valueText.text);
                Assert.Equal("1", PanelExperience.Instance.levelValue.text);
                Assert.Equal("Rookie", PanelExperience.Instance.textRankName.text);
                // The first start counts as session 1.
                Assert.Equal(1, SecurePrefs.GetInt("session_id"));
                // EngineLoop collects exceptions thrown during frames; none may occur on a clean
                // start.
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void RenameIsKeptForTheNextStartButAnEmptyNameIsNot()
        {
            using (var play = new Play())
            {
                play.Run("wait 3", "type Bob");
                Assert.Equal("Bob", SecurePrefs.GetString("player_name"));
                // Typing an empty name clears the field but keeps the saved name.
                play.Run("type ");
                Assert.Equal("Bob", SecurePrefs.GetString("player_name"));
                // No PlayerPrefs.Save is called before this restart, so the check depends on the
                // name being stored when it is typed.
                play.Restart();
                play.Run("wait 3");
                Assert.Equal("Bob", Object.FindObjectOfType<TMP_InputField>().text);
            }
        }

        [Fact]
        public void PlayFillsTheLoadingBarThenAsksForTheGameAndUnloadsTheMenu()
        {
            using (var play = new Play())
            {
                play.Run("wait 3", "click MenuController.LoadLoadingScene", "wait 2");
                var bar = Object.FindObjectOfType<LoadingController>().progressBar;
                // Two seconds in, the bar is partly filled: neither empty nor full.
                Assert.InRange(bar.value, 0.05f, 0.95f);
                play.Run("wait 5");
                Assert.False(SceneManager.GetSceneByName(Global.SceneMenu).isLoaded);
                // The game scene loads together with Level1, the map equipped on a new save.
                Assert.True(SceneManager.GetSceneByName(Global.SceneGame).isLoaded && SceneManager.GetSceneByName("Level1").isLoaded);   // the equipped map
            }
        }
    }
}
