/*
 * Checks the first frames of a start: the Main scene fades over the menu as it loads, and services
 * kept across scene loads keep their first instance.
 */
using System.Linq;
using Five;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Follower.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFadesInLoadsTheMenuAndFadesOut()
        {
            using (var play = new Play())
            {
                Assert.True(SceneManager.GetSceneByName(Global.SceneMain).isLoaded);
                Assert.NotNull(FadeController.Instance);
                Assert.True(FadeController.Instance.isFading);
                var fade = FadeController.Instance.GetComponent<CanvasGroup>();
                play.Run("wait 0.1");
                // A tenth of a second in, the fade is partway and the menu is not loaded yet.
                Assert.InRange(fade.alpha, 0.3f, 0.9f);
                Assert.False(SceneManager.GetSceneByName(Global.SceneMenu).isLoaded);
                play.Run("wait 0.2");
                Assert.True(SceneManager.GetSceneByName(Global.SceneMenu).isLoaded);
                play.Run("wait 1");
                Assert.Equal(0f, fade.alpha);
                // Once the fade ends, its alpha is 0 and its object is deactivated.
                Assert.False(fade.gameObject.activeSelf);
                Assert.Empty(EngineLoop.Exceptions);
            }
        }

        [Fact]
        public void ServicesSurviveSceneLoadsAndKeepTheFirstCopy()
        {
            using (var play = new Play())
            {
                var audio = AudioManager.Instance;
                play.Run("wait 0.5");
                // Adding a second AudioManager tests the rule that the first instance wins.
                new GameObject("second").AddComponent<AudioManager>();
                play.Run("wait 0.1");
                Assert.Same(audio, AudioManager.Instance);
                Assert.Single(Object.FindObjectsOfType<AudioManager>());
                // The kept instance lives in the DontDestroyOnLoad scene, so menu and game loads
                // do not remove it.
                Assert.Equal("DontDestroyOnLoad", audio.gameObject.scene.name);
            }
        }
    }
}
