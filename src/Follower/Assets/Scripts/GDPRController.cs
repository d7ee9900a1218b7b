/*
 * Runs a consent scene with four panels, showing one at a time: HideAll deactivates every panel,
 * then the chosen one is activated and given a short punch-scale tween. Start sets the two toggles
 * from the consent values held by AlbezaController. Each path that records consent, whether full
 * or partial, ends in Back, which closes the scene named "GDPR".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace Follower
{
	public class GDPRController : Five.SceneSingleton<GDPRController>
	{
		public RectTransform panelIntro;
		public RectTransform panelSettingsIntro;
		public RectTransform panelSettings;
		public RectTransform panelSad;

		public ToggleSetting toggleAnalytics;
		public ToggleSetting toggleAds;

		void Start()
		{
			toggleAnalytics.SetState (Albeza.AlbezaController.Instance.AnalyticsConsent, false);
			toggleAds.SetState (Albeza.AlbezaController.Instance.AdsConsent, false);
		}

		public void Back()
		{
			// The null check lets the scene unload even when no MenuController instance exists.
			if (MenuController.Instance != null)
				MenuController.Instance.UpdateGDPRUIWait ();
			SceneManager.UnloadSceneAsync ("GDPR");
		}

		public void HideAll()
		{
			panelIntro.gameObject.SetActive (false);
			panelSettingsIntro.gameObject.SetActive (false);
			panelSettings.gameObject.SetActive (false);
			panelSad.gameObject.SetActive (false);
		}

		public void ShowIntro()
		{
			HideAll ();
			panelIntro.gameObject.SetActive (true);
			panelIntro.transform.DOPunchScale (Vector3.one * 0.15f, .2f).SetEase (Ease.OutBack);

			// Returning to the intro turns both toggles back on, discarding any change made on the
			// settings panel.
			toggleAnalytics.SetState (true, false);
			toggleAds.SetState (true, false);
		}

		public void ShowSettingsIntro()
		{
			HideAll ();
			panelSettingsIntro.gameObject.SetActive (true);
			panelSettingsIntro.transform.DOPunchScale (Vector3.one * 0.15f, .2f).SetEase (Ease.OutBack);
		}

		public void ShowSettings()
		{
			HideAll ();
			panelSettings.gameObject.SetActive (true);
			panelSettings.transform.DOPunchScale (Vector3.one * 0.15f, .2f).SetEase (Ease.OutBack);
		}

		public void ShowSad()
		{
			HideAll ();
			panelSad.gameObject.SetActive (true);
			panelSad.transform.DOPunchScale (Vector3.one * 0.15f, .2f).SetEase (Ease.OutBack);
		}

		public void AcceptAll()
		{
			Albeza.AlbezaController.Instance.ConfirmGDPRConsent (true, true);
			Back ();
		}

		public void AcceptNewSettings()
		{
			// Only both toggles on counts as full acceptance. Any toggle off leads to the sad
			// panel, where Understand can still record the partial choice.
			if (toggleAnalytics.IsOn == true && toggleAds.IsOn == true)
			{
				AcceptAll ();
			}
			else
			{
				ShowSad ();
			}
		}

		public void Understand()
		{
			// Records the toggles exactly as they stand, so one or both may stay off.
			Albeza.AlbezaController.Instance.ConfirmGDPRConsent (toggleAnalytics.IsOn, toggleAds.IsOn);
			Back ();
		}
	}
}
