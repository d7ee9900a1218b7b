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
        public void MainFadesInAndAsksForTheMenu()
        {
            using (var play = new Play())
            {
                Assert.True(SceneManager.GetSceneByName(Global.SceneMain).isLoaded);
                Assert.NotNull(FadeController.Instance);
                Assert.True(FadeController.Instance.isFading);
                play.Run("wait 1");
                var fade = FadeController.Instance.GetComponent<CanvasGroup>();
                Assert.Equal(1f, fade.alpha);
                Assert.True(fade.blocksRaycasts);
                Assert.True(SceneManager.GetSceneByName(Global.SceneMenu).isLoaded || play.Log.ToString().Contains("Scene 'Menu'"));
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
                new GameObject("second").AddComponent<AudioManager>();
                play.Run("wait 0.1");
                Assert.Same(audio, AudioManager.Instance);
                Assert.Single(Object.FindObjectsOfType<AudioManager>());
                Assert.Equal("DontDestroyOnLoad", audio.gameObject.scene.name);
            }
        }
    }
}
