/*
 * Animates a game-mode picker in and out. On Start, Show records the middle panel's position and
 * drops the panel three screen heights. It then fades the background to 200/255 alpha and, one
 * animationDuration later, moves the panel back. Hide reverses that order and returns the total
 * length. The coroutine waits that long before running the callback, which Back uses to restore
 * the menu and step the additive scene manager back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

namespace Follower
{
	public class GameModeSelectorController : Five.SceneSingleton<GameModeSelectorController>
	{
		[System.Serializable]
		public class UserInterface
		{
			public Image background;
			public float animationDuration = 0.25f;
			public RectTransform backButton;
			public RectTransform middle;

			public GameModeUIController gameModeUIController;

			protected Color originalColorBackground;
			protected Vector3 originalPositionBackButton;
			protected Vector3 originalPositionMiddle;

			public void Initialize()
			{
				// Keeps the colour returned by SetToTransparent, so the fade starts from the
				// transparent state.
				originalColorBackground = background.SetToTransparent();
				// Stores a world position, matching DOMove in Show, while the drop below is
				// applied in local space.
				originalPositionMiddle = middle.position;
				middle.localPosition += Vector3.down * (Screen.height * 3f);
			}

			public void Show()
			{
				Initialize();
				// The saved mode lets the picker start on the user's previous choice.
				int userGameMode = Five.SecurePrefs.GetInt("user_game_mode");

				gameModeUIController.Initialize(userGameMode);

				float startTime = 0f;

				Sequence seq = DOTween.Sequence();
				seq.Insert(startTime, background.gameObject.Show (background.DOFade (200f / 255f, animationDuration)));
				startTime += animationDuration;
				seq.Insert(startTime, middle.gameObject.Show ( middle.DOMove (originalPositionMiddle, animationDuration) ) );
				startTime += animationDuration / 4f;
			}

			public float Hide()
			{
				float endDuration = 0f;

				Sequence seq = DOTween.Sequence();
				// The drop is measured from the panel's current local position, using the same
				// three-screen-height offset as Initialize.
				seq.Insert(endDuration, middle.gameObject.Hide ( middle.DOLocalMove (middle.localPosition + Vector3.down * (Screen.height * 3f), animationDuration) ) );
				endDuration += animationDuration;
				seq.Insert(endDuration, background.gameObject.Hide (background.DOFade (0f, animationDuration)));
				endDuration += animationDuration;

				// The two tweens run back to back, so with the default 0.25 this returns 0.5
				// seconds.
				return endDuration;
			}
		}

		public UserInterface userInterface;

		public void ShowUserInterface()
		{
			userInterface.Show ();
		}

		public void HideUserInterface(Action<bool> callback)
		{
			StartCoroutine(HideUserInterfaceCoroutine(callback));
		}

		public void Back()
		{
			HideUserInterface (delegate(bool done) {
				MenuController.Instance.ShowUserInterface ();
				Five.AdditiveSceneManager.Instance.Back ();
			});
		}

		void Start()
		{
			ShowUserInterface ();
		}

		IEnumerator HideUserInterfaceCoroutine(Action<bool> callback)
		{
			// Waiting the full returned duration makes the callback run only after both tweens
			// finish. The callback always receives true.
			yield return new WaitForSeconds(userInterface.Hide ());
			callback (true);
		}
	}
}
