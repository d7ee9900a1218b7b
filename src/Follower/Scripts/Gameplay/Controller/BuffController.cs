/*
 * Buff offer panel that animates in when the scene starts and, once closed, animates out and
 * unloads the Buff scene. BuffPlayer shows a rewarded ad and, only if it succeeds, stores the buff
 * start time; either way the panel is then closed. While the panel hides, input is blocked for the
 * hide animation's returned duration.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Albeza;
using Five;
using System.Collections;

namespace Follower
{
	public class BuffController : SceneSingleton<BuffController>
	{
		[System.Serializable]
		public class UserInterface : BaseUserInterfacePanel
		{
			public RectTransform window;
			public RectTransform particle;
			
			protected Vector3 originalScaleWindow;
			protected Vector3 originalScaleParticle;

			protected override void Initialize()
			{
				base.Initialize();
				// Originals are captured once, because a second capture would read the already
				// zeroed scale and transparent colour as the values to restore.
				if(initialized) return;

				originalColorBackground = background.SetToTransparent();
				originalScaleWindow = window.SetToZeroScale();
				originalScaleParticle = particle.SetToZeroScale();
				
				initialized = true;
			}

			public override float Show()
			{
				float animationTotalTime = base.Show();
				Sequence sequence = DOTween.Sequence();
				// Each tween starts where the previous one ends: with base returning 0 and
				// animationDuration 0.3, the background fades at 0, the window at 0.3 and the
				// particle at 0.6, and 0.9 is returned.
				sequence.Insert(animationTotalTime, background.gameObject.Show(background.DOFade(originalColorBackground.a, animationDuration)));
				animationTotalTime += animationDuration;
				sequence.Insert(animationTotalTime, window.gameObject.Show(window.DOScale(originalScaleWindow, animationDuration)));
				animationTotalTime += animationDuration;
				sequence.Insert(animationTotalTime, particle.gameObject.Show(particle.DOScale(originalScaleParticle, animationDuration)));
				animationTotalTime += animationDuration;
				return animationTotalTime;
			}

			public override float Hide()
			{
				float animationTotalTime = base.Hide();
				Sequence sequence = DOTween.Sequence();
				// Window and particle shrink together in half the duration, then the background
				// fades: with 0.3, the shrink runs 0 to 0.15, the fade runs 0.15 to 0.45, and 0.45
				// is returned.
				sequence.Insert(animationTotalTime, window.gameObject.Hide(window.DOScale(0f, animationDuration/2f)));
				sequence.Insert(animationTotalTime, particle.gameObject.Hide(particle.DOScale(0f, animationDuration/2f)));
				animationTotalTime += animationDuration/2f;
				sequence.Insert(animationTotalTime, background.gameObject.Hide(background.DOFade(0f, animationDuration)));
				animationTotalTime += animationDuration;
				return animationTotalTime;
			}
		}

		public UserInterface userInterface;

		private void Start()
		{
			ShowUserInterface();
		}

		public void ShowUserInterface()
		{
			userInterface.Show();
		}

		public void HideUserInterface()
		{
			StartCoroutine(HideUserInterfaceCoroutine());
		}

		private IEnumerator HideUserInterfaceCoroutine(){
			AlbezaController.Instance.DisableInput();
			// The returned total duration keeps input disabled until the panel has fully hidden,
			// and the scene is unloaded only after that.
			yield return new WaitForSeconds(userInterface.Hide());
			AlbezaController.Instance.EnableInput();
			SceneManager.UnloadSceneAsync("Buff");
		}

		public void BuffPlayer()
		{
			AppController.Instance.DisableInputIfRewardedAvailable();
			AlbezaController.Instance.ShowRewardedAd((success) => {
				if(success)
				{
					// Stored as UTC ticks under "user_buff_start"; Close runs whether or not the
					// ad succeeded.
					SecurePrefs.SetLong ("user_buff_start", System.DateTime.UtcNow.Ticks);
				}
				Close();
			}, "buff");
		}

		public void Close()
		{
			HideUserInterface();
		}
	}
}
