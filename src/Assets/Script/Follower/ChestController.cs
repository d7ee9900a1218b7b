using System;
using System.Collections;
using DG.Tweening;
using Five;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Follower
{
    // The "Chest" screen, loaded additively when a match ends after the player found a gift box:
    // the box pops up, its coins go to the player, then the flow goes on (to the result screen) and the scene unloads.
    public class ChestController : SceneSingleton<ChestController>
    {
        [Header("REWARD")]
        public int coinReward = 50;
        public float showDuration = 1.5f;

        [Header("UI COMPONENTS")]
        public CanvasGroup canvasGroup;
        public RectTransform giftBox;
        public TextMeshProUGUI textReward;

        [Header("AUDIO COMPONENTS")]
        public AudioClip sfxOpen;

        public void InitializeAndShow(Action onFinished)
        {
            StartCoroutine(ShowCoroutine(onFinished));
        }

        IEnumerator ShowCoroutine(Action onFinished)
        {
            textReward.text = "+" + coinReward.Format();
            textReward.gameObject.SetActive(false);

            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0f, canvasGroup.DOFade(0f, 0.25f).From());
            sequence.Insert(0.25f, giftBox.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack));
            yield return sequence.WaitForCompletion();

            UserData.AddCoins(coinReward);
            Singleton<AudioManager>.Instance.Play(sfxOpen);
            textReward.gameObject.SetActive(true);
            yield return Wait.For(showDuration);

            yield return canvasGroup.DOFade(0f, 0.25f).WaitForCompletion();

            if (onFinished != null)
                onFinished.Invoke();

            SceneManager.UnloadSceneAsync("Chest");
        }
    }
}
