/*
 * Plays background music at an unfiltered low-pass setting on start, then hands
 * FadeController.Show a callback that additively loads the Menu scene unless Game is already
 * loaded. Dimming and restoring the music move one exposed mixer parameter between 22000 and 1000,
 * either at once or over 0.25 seconds.
 */
using DG.Tweening;
using Five;
using Albeza;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Follower
{
	public class MainController : Five.SceneSingleton<MainController>
	{
		[Header("MUSICS")]
		[SerializeField] private AudioClip bgm;
		[SerializeField] private UnityEngine.Audio.AudioMixer mixer;

		[Header("SFX")]
		[SerializeField] private AudioClip audioClipButtonClicked;

		/// <summary>
		/// Must match the exposed parameter name on the mixer.
		/// </summary>
		private string lowPassEffect = "Lowpass";
		private float originalLowPassValue = 22000f;
		private float dimmedLowPassValue = 1000f;

		public void OnButtonExClicked(Transform transform)
		{
			Singleton<AudioManager>.Instance.Play(audioClipButtonClicked);

			// Finishing any running tween first keeps rapid clicks from stacking punches and
			// drifting the scale.
			transform.DOComplete();
			// SetUpdate(true) runs the punch on unscaled time, so it still plays when timeScale is
			// zero.
			transform.DOPunchScale(-transform.localScale * 0.15f, 0.2f, 1, 1f).SetUpdate(true);
		}

		private void Start()
		{
			OriginalBackgroundMusic(true);
			PlayBackgroundMusic();


			Action loadMenu = () =>
			{
				// Skips loading Menu when Game is already loaded.
				if (!SceneManager.GetSceneByName("Game").isLoaded)
				{
					SceneManager.LoadScene("Menu", LoadSceneMode.Additive);
				}
			};

			FadeController.Show(loadMenu);
		}

		public void PlayBackgroundMusic()
		{
			Singleton<AudioManager>.Instance.PlayMusic(bgm);
		}

		public void StopBackgroundMusic()
		{
			Singleton<AudioManager>.Instance.StopMusic();
		}

		public void DimBackgroundMusic(bool force)
		{
			if (force)
			{
				mixer.SetFloat(lowPassEffect, dimmedLowPassValue);
			}
			else
			{
				mixer.DOSetFloat(lowPassEffect, dimmedLowPassValue, 0.25f);
			}
		}

		public void OriginalBackgroundMusic(bool force)
		{
			if (force)
			{
				mixer.SetFloat(lowPassEffect, originalLowPassValue);
			}
			else
			{
				mixer.DOSetFloat(lowPassEffect, originalLowPassValue, 0.25f);
			}
		}
	}
}
