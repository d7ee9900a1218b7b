/*
 * Restyles a single game-mode button from the look settings held by GameModeUIController.Instance.
 * ToggleOn and ToggleOff pick the enabled or disabled sprite, colours and size modifier, and Apply
 * writes them onto the background and text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Follower
{
	// One game mode's button in GameModeUIController.gameModes (its button calls ToggleGameMode with it):
	// it wears the controller's enabled or disabled look.
	public class GameModeUI : MonoBehaviour
	{
		public Image background;
		public TextMeshProUGUI text;

		private Vector2 originalSizeBackground;
		private bool initialized;

		public void ToggleOn()
		{
			GameModeUIController controller = GameModeUIController.Instance;
			Apply(controller.enabledSpriteBackground, controller.enabledColorBackground,
				controller.enabledColorText, controller.enabledSizeBackgroundModifier);
		}

		public void ToggleOff()
		{
			GameModeUIController controller = GameModeUIController.Instance;
			Apply(controller.disabledSpriteBackground, controller.disabledColorBackground,
				controller.disabledColorText, controller.disabledSizeBackgroundModifier);
		}

		private void Apply(Sprite sprite, Color colorBackground, Color colorText, float sizeModifier)
		{
			// The background's size is captured once, before the first restyle, so the modifiers
			// never add up. Example: if the original is 200x80, a modifier of 10 gives 210x90, and
			// a later modifier of 0 returns it to 200x80.
			if (!initialized)
			{
				originalSizeBackground = background.rectTransform.sizeDelta;
				initialized = true;
			}

			background.sprite = sprite;
			background.color = colorBackground;
			background.rectTransform.sizeDelta = originalSizeBackground + Vector2.one * sizeModifier;
			text.color = colorText;
		}
	}
}
