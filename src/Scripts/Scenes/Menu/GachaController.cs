using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Follower
{
    // The free spin (scene "Gacha", loaded by the menu when a spin was won): the wheel lands on coins or,
    // on its last slot, on a premium cosmetic the player does not own yet. Close sets done and unloads the scene.
    public class GachaController : Five.SceneSingleton<GachaController>
    {
        public RectTransform wheel;
        public RectTransform buttonSpin;
        public RectTransform buttonClose;
        public TextMeshProUGUI rewardText;
        public int[] coinRewards = { 50, 100, 150, 200, 300 };
        public float spinDuration = 3f;

        public bool done;

        private bool spun;

        private void Start()
        {
            buttonSpin.gameObject.SetActive(true);
            buttonClose.gameObject.SetActive(false);
            rewardText.gameObject.SetActive(false);
        }

        public void Spin()
        {
            if (spun)
                return;

            spun = true;
            buttonSpin.gameObject.SetActive(false);

            int slots = coinRewards.Length + 1;
            int slot = Random.Range(0, slots);

            wheel.DORotate(Vector3.forward * (360f * 5 + slot * 360f / slots), spinDuration, RotateMode.LocalAxisAdd)
                .SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    rewardText.text = GiveReward(slot);
                    rewardText.gameObject.SetActive(true);
                    buttonClose.gameObject.SetActive(true);
                });
        }

        public void Close()
        {
            if (!spun || done)
                return;

            done = true;
            StartCoroutine(UnloadCoroutine());
        }

        private string GiveReward(int slot)
        {
            if (slot == coinRewards.Length)
            {
                List<CosmeticsItem> lockedCosmetics = new List<CosmeticsItem>();
                foreach (CosmeticsItem cosmetic in Cosmetics.GetAllCosmetics())
                {
                    if (!cosmetic.isUnlocked() && cosmetic.unlockType == CosmeticsBase.UnlockedType.Coin
                        && cosmetic.rarityType == CosmeticsBase.RarityType.Premium)
                        lockedCosmetics.Add(cosmetic);
                }

                if (lockedCosmetics.Count > 0)
                {
                    string id = lockedCosmetics[Random.Range(0, lockedCosmetics.Count)].id;
                    AppController.UnlockItem(id);

                    if (MenuController.Instance != null)
                        MenuController.Instance.ShowNewCosmetic(id);

                    return "NEW SKIN!";
                }

                slot = coinRewards.Length - 1; // every cosmetic owned: the biggest coin prize instead
            }

            UserData.AddCoins(coinRewards[slot]);
            return "+" + coinRewards[slot] + " COINS";
        }

        // the menu's action queue reads done on its next frames, before the scene (and Instance) goes
        private IEnumerator UnloadCoroutine()
        {
            yield return null;
            yield return null;
            SceneManager.UnloadSceneAsync(Global.SceneGacha);
        }
    }
}
