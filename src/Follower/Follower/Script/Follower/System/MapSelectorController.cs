/*
 * Runs a map picker screen. Start blocks input, selects the entry in Map.GetAllMaps whose scene
 * name matches the saved one, and fills the map and button UI without animation. It then hides
 * every element, plays an entrance sequence, redraws the UI with animation and re-enables input.
 * NextMap and PreviousMap step the shared mapIndex and redraw both parts; BuyMap and EquipMap
 * change the stored map state and refresh MenuController. Back rewinds the kept entrance sequence,
 * shrinks whatever is still visible, and leaves the screen once the sequence's length has passed.
 */
using DG.Tweening;
using Five;
using Albeza;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Follower
{
	public class MapSelectorController : MonoBehaviour
	{
		public CanvasGroup overlay;

		public RectTransform buttonBack;
		public CanvasGroup canvasGroupButtonBack;

		public RectTransform panelCoins;
		public CanvasGroup canvasGroupPanelCoins;

		public RectTransform buttonPreviousMap;
		public CanvasGroup canvasGroupPreviousMap;
		public RectTransform buttonNextMap;
		public CanvasGroup canvasGroupNextMap;

		public RectTransform panelBubble;
		public CanvasGroup canvasGroupBubble;
		public RectTransform panelBubbleMission;
		public RectTransform panelBubbleBuy;
		public RectTransform buttonBuy;
		public CanvasGroup canvasGroupButtonBuy;
		public RectTransform buttonSelect;
		public CanvasGroup canvasGroupButtonSelect;
		public RectTransform buttonEquip;
		public CanvasGroup canvasGroupButtonEquip;

		public TextMeshProUGUI textMapName;
		public UnityEngine.UI.Image icon;
		public GameObject iconNew;
		public TextMeshProUGUI textPrice;
		public TextMeshProUGUI textMission;
		public TextMeshProUGUI textPercentage;

		public Slider sliderPercentage;

		/// <summary>
		/// Filled in Start; every update reads allMaps[mapIndex], so each method assumes the list
		/// is non-empty.
		/// </summary>
		private List<MapItem> allMaps;
		/// <summary>
		/// Kept alive with SetAutoKill(false) so Back can rewind it later, which is why OnDestroy
		/// has to kill it explicitly.
		/// </summary>
		private Sequence animationSequence;
		/// <summary>
		/// Stays 0, the first map, when no map's scene name matches the saved one.
		/// </summary>
		private int mapIndex;

		IEnumerator Start()
		{
			// For skipping last input
			Singleton<AlbezaController>.Instance.DisableInput();

			allMaps = Map.GetAllMaps();

			string equippedMapSceneName = SecurePrefs.GetString("user_map_scene_name");
			for (int i = 0; i < allMaps.Count; i++)
			{
				if (allMaps[i].mapSceneName == equippedMapSceneName)
				{
					mapIndex = i;
					break;
				}
			}


			// Content is set before the hide step below; with animate false the only tween started
			// is the zero-duration one on the new badge.
			UpdateMapUI(false);
			UpdateButtonAndBubbleUI(false);

			// The entrance sequence restores only the overlay, back button, coins panel and
			// arrows. The bubble, action buttons, icon and map name are brought in by the animated
			// update calls after it completes.
			overlay.alpha = 0f;
			buttonBack.transform.localScale = Vector3.zero;
			canvasGroupButtonBack.alpha = 0f;
			panelCoins.transform.localScale = Vector3.zero;
			canvasGroupPanelCoins.alpha = 0f;
			buttonPreviousMap.transform.localScale = Vector3.zero;
			canvasGroupPreviousMap.alpha = 0f;
			buttonNextMap.transform.localScale = Vector3.zero;
			canvasGroupNextMap.alpha = 0f;
			panelBubble.transform.localScale = Vector3.zero;
			canvasGroupBubble.alpha = 0f;
			buttonSelect.transform.localScale = Vector3.zero;
			canvasGroupButtonSelect.alpha = 0f;
			buttonBuy.transform.localScale = Vector3.zero;
			canvasGroupButtonBuy.alpha = 0f;
			buttonEquip.transform.localScale = Vector3.zero;
			canvasGroupButtonEquip.alpha = 0f;
			icon.transform.localScale = Vector3.zero;
			textMapName.transform.localScale = Vector3.zero;
			textMapName.alpha = 0f;

			animationSequence = DOTween.Sequence();
			animationSequence.SetAutoKill(false);

			// Insert places a tween at an absolute time and Join starts the following fade with
			// it. The elements start at 0, 0.25, 0.30, 0.35 and 0.40 s, each lasting 0.25 s, so
			// the whole sequence ends at 0.65 s.
			animationSequence.Insert(0.00f, overlay.DOFade(1f, 0.25f));
			animationSequence.Insert(0.25f, buttonBack.DOScale(1f, 0.25f).SetEase(Ease.OutBack));
			animationSequence.Join(canvasGroupButtonBack.DOFade(1f, 0.25f));
			animationSequence.Insert(0.30f, panelCoins.DOScale(1f, 0.25f).SetEase(Ease.OutBack));
			animationSequence.Join(canvasGroupPanelCoins.DOFade(1f, 0.25f));
			animationSequence.Insert(0.35f, buttonPreviousMap.DOScale(1f, 0.25f).SetEase(Ease.OutBack));
			animationSequence.Join(canvasGroupPreviousMap.DOFade(1f, 0.25f));
			animationSequence.Insert(0.40f, buttonNextMap.DOScale(1f, 0.25f).SetEase(Ease.OutBack));
			animationSequence.Join(canvasGroupNextMap.DOFade(1f, 0.25f));

			// Input stays disabled until the entrance and the animated redraw have both started.
			yield return animationSequence.WaitForCompletion();

			UpdateMapUI(true);
			UpdateButtonAndBubbleUI(true);

			Singleton<AlbezaController>.Instance.EnableInput();
		}

		private void OnDestroy()
		{
			animationSequence.Kill(false);
		}

		private void UpdateMapUI(bool animate)
		{
			MapItem mapData = allMaps[mapIndex];

			icon.sprite = Map.GetMapIcon(mapData.id);
			icon.color = Color.white;
			textMapName.text = mapData.mapName.ToUpper();
			// force is the inverse of animate, so a non-animated update snaps the badge to its
			// state instantly.
			UpdateIconNew(mapData.isNewAndNotEquipped(), !animate);

			if (animate)
			{
				icon.transform.DOKill(false);
				// Each change restarts at half scale so the new content pops in; DOKill first
				// stops a tween left over from the previous press.
				icon.transform.localScale = Vector3.one * 0.5f;
				icon.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
				icon.DOFade(1f, 0.25f);
				textMapName.transform.DOKill(false);
				textMapName.transform.localScale = Vector3.one * 0.5f;
				textMapName.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
				textMapName.DOFade(1f, 0.25f);
			}
		}

		private void UpdateButtonAndBubbleUI(bool animate)
		{
			MapItem mapData = allMaps[mapIndex];
			// Read on each call, so the Select/Equip choice follows the currently stored equipped
			// map.
			string equippedMapSceneName = SecurePrefs.GetString("user_map_scene_name");

			// Everything is hidden first, then only the element that fits the map's state is
			// shown.
			buttonSelect.gameObject.SetActive(false);
			buttonEquip.gameObject.SetActive(false);
			buttonBuy.gameObject.SetActive(false);
			panelBubble.gameObject.SetActive(false);

			// Unlocked maps show Select, or Equip for the equipped one. Locked maps show the
			// bubble with either mission progress or a price and a Buy button.
			if (mapData.isUnlocked())
			{
				if (mapData.mapSceneName != equippedMapSceneName)
				{
					buttonSelect.gameObject.SetActive(true);
				}
				else
				{
					buttonEquip.gameObject.SetActive(true);
				}
			}
			else
			{
				panelBubble.gameObject.SetActive(true);
				panelBubbleBuy.gameObject.SetActive(false);
				panelBubbleMission.gameObject.SetActive(false);

				if (mapData.isMission())
				{
					panelBubbleMission.gameObject.SetActive(true);

					var missionData = MissionSet.Current.GetData(mapData.id);
					textMission.text = MissionSet.Current.ToString(mapData.id);
					textPercentage.text = missionData.value.Format() + "/" + missionData.target.Format();
					sliderPercentage.value = 0f;
					// The slider restarts at 0 and animates to value divided by target.
					sliderPercentage.DOValue(missionData.value / missionData.target, 0.25f);

					// Gives the icon a dark grey tint with RGB 0.3. It overrides the white set in
					// UpdateMapUI, so callers must run UpdateMapUI first.
					icon.color = Color.black + (Color.white * 0.3f);
				}
				else
				{
					buttonBuy.gameObject.SetActive(true);
					panelBubbleBuy.gameObject.SetActive(true);
					textPrice.text = mapData.price.Format();
				}
			}

			if (animate)
			{
				// All four elements are animated, even inactive ones, so any that become active
				// later are already at full scale. Back relies on those scales.
				buttonSelect.transform.DOKill(false);
				buttonSelect.transform.localScale = Vector3.one * 0.5f;
				buttonSelect.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
				canvasGroupButtonSelect.DOFade(1f, 0.25f);
				buttonEquip.transform.DOKill(false);
				buttonEquip.transform.localScale = Vector3.one * 0.5f;
				buttonEquip.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
				canvasGroupButtonEquip.DOFade(1f, 0.25f);
				buttonBuy.transform.DOKill(false);
				buttonBuy.transform.localScale = Vector3.one * 0.5f;
				buttonBuy.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
				canvasGroupButtonBuy.DOFade(1f, 0.25f);
				panelBubble.transform.DOKill(false);
				panelBubble.transform.localScale = Vector3.one * 0.5f;
				panelBubble.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack);
				canvasGroupBubble.DOFade(1f, 0.25f);
			}
		}

		private void UpdateIconNew(bool show, bool force)
		{
			iconNew.transform.DOKill(false);

			// A zero-length tween lands on the target scale at once.
			float duration = force ? 0 : 0.1f;

			if (show)
			{
				iconNew.transform.localScale = Vector3.zero;
				iconNew.transform.DOScale(1f, duration).SetEase(Ease.OutBack);
			}
			else
			{
				iconNew.transform.DOScale(0f, duration).SetEase(Ease.InBack);
			}
		}

		public void NextMap()
		{
			// Wraps around: with 3 maps, index 2 becomes 3 and is reset to 0.
			mapIndex++;

			if (mapIndex >= allMaps.Count)
			{
				mapIndex = 0;
			}

			UpdateMapUI(true);
			UpdateButtonAndBubbleUI(true);
		}

		public void PreviousMap()
		{
			// Wraps around: index 0 becomes -1 and is set to the last map, Count - 1.
			mapIndex--;

			if (mapIndex < 0)
			{
				mapIndex = allMaps.Count - 1;
			}

			UpdateMapUI(true);
			UpdateButtonAndBubbleUI(true);
		}

		public void BuyMap()
		{
			MapItem mapData = allMaps[mapIndex];

			// Already unlocked maps are left alone, so a repeated press spends nothing.
			if (mapData.isUnlocked())
			{
				return;
			}

			// With enough coins the price is deducted and the map is unlocked and equipped in one
			// step; otherwise the shop is opened.
			if (UserData.Coins >= mapData.price)
			{
				UserData.AddCoins(-mapData.price);
				Map.UnlockMap(mapData.id);
				Map.EquipMap(mapData.id);

				// Non-animated map redraw; it resets the icon colour to white, clearing the locked
				// tint.
				UpdateMapUI(false);
				UpdateButtonAndBubbleUI(true);
				SceneSingleton<MenuController>.Instance.SetMapMenu();
			}
			else
			{
				Singleton<AppController>.Instance.OpenShop();
			}
		}

		public void EquipMap()
		{
			MapItem mapData = allMaps[mapIndex];

			if (!mapData.isUnlocked())
			{
				return;
			}

			Map.EquipMap(mapData.id);

			UpdateMapUI(false);
			UpdateButtonAndBubbleUI(true);
			SceneSingleton<MenuController>.Instance.SetMapMenu();
		}

		public void Back()
		{
			Singleton<AlbezaController>.Instance.DisableInput();

			// The full length of the entrance sequence becomes the delay before leaving, so the
			// rewind can finish first.
			float duration = animationSequence.Duration(true);
			// Plays the entrance in reverse, hiding the overlay, back button, coins panel and
			// arrows.
			animationSequence.SmoothRewind();

			// Only elements whose scale is above zero are shrunk, which skips those that were
			// never shown.
			if (panelBubble.transform.localScale.x > 0f)
			{
				panelBubble.transform.DOKill(false);
				panelBubble.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
				canvasGroupBubble.DOFade(0f, 0.25f);
			}

			if (buttonSelect.transform.localScale.x > 0f)
			{
				buttonSelect.transform.DOKill(false);
				buttonSelect.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
				canvasGroupButtonSelect.DOFade(0f, 0.25f);
			}

			if (buttonBuy.transform.localScale.x > 0f)
			{
				buttonBuy.transform.DOKill(false);
				buttonBuy.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
				canvasGroupButtonBuy.DOFade(0f, 0.25f);
			}

			if (buttonEquip.transform.localScale.x > 0f)
			{
				buttonEquip.transform.DOKill(false);
				buttonEquip.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
				canvasGroupButtonEquip.DOFade(0f, 0.25f);
			}

			if (iconNew.transform.localScale.x > 0f)
			{
				iconNew.transform.DOKill(false);
				iconNew.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
			}

			if (icon.transform.localScale.x > 0f)
			{
				icon.transform.DOKill(false);
				icon.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
			}

			if (textMapName.transform.localScale.x > 0f)
			{
				textMapName.transform.DOKill(false);
				textMapName.transform.DOScale(0f, 0.25f).SetEase(Ease.InBack);
			}

			// Tweening a local value from duration down to 0 works as a timer. When it completes,
			// input is re-enabled, the scene is left and the menu UI is shown again.
			DOTween.To(() => duration, x => duration = x, 0f, duration).OnComplete(() =>
			{
				Singleton<AlbezaController>.Instance.EnableInput();
				Singleton<AdditiveSceneManager>.Instance.Back();
				SceneSingleton<MenuController>.Instance.ShowUserInterface();
			});
		}

		private struct IdleData
		{
			public float minTimer;
			public float maxTimer;
			public float power;
		}
	}
}
