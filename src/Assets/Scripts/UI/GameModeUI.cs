/*
 * Keeps exactly one entry of gameModes switched on. Choosing an index turns every other entry off,
 * turns the chosen one on, and saves the index under "user_game_mode" in SecurePrefs. The overload
 * taking a GameModeUI finds the index by reference and does nothing if the entry is not in the
 * array.
 */
using UnityEngine;
using UnityEngine.UI;
using Five;
using TMPro;
using DG.Tweening;

namespace Follower
{
	public class GameModeUIController : SceneSingleton<GameModeUIController>
	{
		public GameModeUI[] gameModes;

		public void ToggleGameMode(GameModeUI gameMode)
		{
			for (int i = 0; i < gameModes.Length; i++)
			{
				if (gameModes[i] == gameMode)
				{
					ToggleGameMode(i);
					break;
				}
			}
		}

		public Sprite enabledSpriteBackground;
		public float enabledSizeBackgroundModifier = -5f;
		public Color enabledColorBackground = Color.yellow;
		public Color enabledColorText = Color.black;

		public float disabledSizeBackgroundModifier = 0f;
		public Sprite disabledSpriteBackground;
		public Color disabledColorBackground = Color.black;
		public Color disabledColorText = Color.white;

		public void ToggleGameMode(int mode)
		{
			for (int i = 0; i < gameModes.Length; i++)
			{
				if (i != mode)
				{
					gameModes[i].ToggleOff();
				}
			}

			// A mode outside the array's range throws here, after all the other entries have
			// already been turned off.
			gameModes[mode].ToggleOn();
			SecurePrefs.SetInt("user_game_mode", mode);
		}

		public void Initialize(int mode)
		{
			ToggleGameMode(mode);
		}
	}
}
