/*
 * Shows the user's coin total minus any pending valueToBeAdded, and opens the shop when clicked.
 * Each enabled panel adds itself to a static list and removes itself when disabled. Instance
 * therefore returns the most recently enabled panel that is still active, or null when none is.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

namespace Follower
{
	public class PanelCoin : PanelCurrency
	{
		public Button button;
		public TextMeshProUGUI valueText;

		private static List<PanelCoin> activePanelCoins = new List<PanelCoin>();
		public static PanelCoin Instance
		{
			get
			{
				if (activePanelCoins.Count == 0)
				{
					return null;
				}

				return activePanelCoins[activePanelCoins.Count - 1];
			}
		}

		protected override long GetCurrentValue()
		{
			return UserData.Coins;
		}

		private void OnEnable()
		{
			activePanelCoins.Add(this);
			// The shop listener is added only when no button was assigned and one is found on this
			// object. An assigned button gets no listener here.
			if (button == null)
			{
				button = GetComponent<Button>();
				if (button != null)
				{
					button.onClick.AddListener(() => { AppController.Instance.OpenShop(); });
				}
			}
		}

		private void OnDisable()
		{
			activePanelCoins.Remove(this);
		}

		private void Start()
		{
			image = GetComponentInChildren<Image>();
			Update();
		}

		private void Update()
		{
			long compareValue = GetCurrentValue() - valueToBeAdded;
			// The text is rewritten only when the shown value changes. Because lastValue starts at
			// -1, the first call writes the text unless the value is itself -1.
			if (lastValue != compareValue)
			{
				lastValue = compareValue;
				valueText.text = lastValue.ToString();
			}
		}

		public void OnClick()
		{
			AppController.Instance.OpenShop();
		}
	}
}
