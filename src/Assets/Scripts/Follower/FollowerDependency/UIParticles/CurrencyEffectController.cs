/*
 * Plays reward animations for coin and experience gains on the UI. A request is routed by currency
 * type to a method that launches flying icon copies and shows a floating "+count" label at the
 * start position. The icons scatter outward, then fly to the target panel. As each one arrives,
 * the target's valueToBeAdded drops step by step from the full count to zero. The scatter radius
 * follows screen width through scaleFactor, which Update recomputes every frame and Start sets
 * once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Five;
namespace Follower
{
    public class CurrencyEffectController : Five.Singleton<CurrencyEffectController>
    {
        /// <summary>
        /// Ratio of the current screen width to 1242; for example, a 621-pixel-wide screen gives
        /// 0.5, which halves the scatter radius.
        /// </summary>
        private float scaleFactor;
        [System.Serializable]
        public class Currency
        {
            public UnityEngine.UI.Image icon;
            public CanvasGroup panel;
        }

        [Header("Icons")]
        public Currency currencyCoin;
        public Currency currencyExperience;

        [Header("Sounds")]
        public AudioClip soundReward;
        public AudioClip soundFinished;

        private void Start()
        {
            Update();
        }

        public void SpawnCurrency(int count, Vector2 position, PanelCurrency target, CurrencyType type)
        {
            // Any type other than coin or experience matches no case, so nothing is shown.
            switch (type)
            {
                case CurrencyType.coin:
                    SpawnCoins(count, position, target);
                    break;
                case CurrencyType.experience:
                    SpawnExperience(count, position, target);
                    break;
            }
        }

        public void SpawnCoins(int count, Vector2 position, PanelCurrency target)
        {
            // Overload that defaults the label color to black.
            SpawnCoins(count, position, target, Color.black);
        }

        public void SpawnCoins(int count, Vector2 position, PanelCurrency target, Color color)
        {   
            
            // Spawn returns early on a zero count or a null target, but the "+count" label below
            // is still created in that case.
            Spawn(this.currencyCoin.icon, count, position, target);
            
            // The label copy goes under this object's transform and starts at zero scale. It pops
            // to full size in 0.2 s, waits 1 s, fades out over 0.5 s, then destroys itself.
            CanvasGroup panel = Instantiate(original: this.currencyCoin.panel, parent: transform);
            
            panel.gameObject.SetActive(true);
            panel.transform.localScale = Vector3.zero;
            panel.transform.position = position;
            panel.GetComponentInChildren<TextMeshProUGUI>().text = "+" + count.ToString();

            panel.GetComponentInChildren<TextMeshProUGUI>().color = color;

            panel.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
            
            panel.DOFade(0f, 0.5f).SetDelay(1f).OnComplete(() => { Destroy(obj: panel.gameObject); });  
        }

        public void SpawnExperience(int count, Vector2 position, PanelCurrency target)
        {
            SpawnExperience(count, position, target, Color.black);
        }

        public void SpawnExperience(int count, Vector2 position, PanelCurrency target, Color color)
        {
            // Same flow as the coin path, using the experience icon and label.
            Spawn(this.currencyExperience.icon, count, position, target);
            
            CanvasGroup panel = Instantiate(original: this.currencyExperience.panel, parent: transform);
            
            panel.gameObject.SetActive(true);
            panel.transform.localScale = Vector3.zero;
            panel.transform.position = position;
            panel.GetComponentInChildren<TextMeshProUGUI>().text = "+" + count.ToString();

            panel.GetComponentInChildren<TextMeshProUGUI>().color = color;

            panel.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
            
            panel.DOFade(0f, 0.5f).SetDelay(1f).OnComplete(() => { Destroy(obj: panel.gameObject); });  
        }

        public void Spawn(Image icon, int count, Vector2 position, PanelCurrency target)
        {
            // With a zero count or no target, no icons are made, no sound plays and the target is
            // left unchanged.
            if (count == 0)
            {
                return;
            }
            
            if (target == null)
            {
                return;
            }

            //Amount of images will be based on the amount added.
            int spawnCount = 0;
            // Icon count by tier: 7 gives 7 icons, 50 gives 5, 600 gives 9, 3000 gives 15, 8000
            // gives 20, and anything above 11000 gives 25.
            if (count <= 10)
            {
                spawnCount = count;
            }
            else if (count <= 100)
            {
                spawnCount = 5;   
            }
            else if (count <= 900)
            {
                spawnCount = 9;
            }
            else if (count <= 5000)
            {
                spawnCount = 15;
            }
            else if (count <= 11000)
            {
                spawnCount = 20;
            }
            else
            {
                spawnCount = 25;     
            }

            // These locals are captured and shared by every icon's completion callback, so all the
            // callbacks advance one common progress value.
            float valueToBeAdded = count;
            float lerp = 0f;

            // The target shows the whole pending amount before any icon lands.
            target.valueToBeAdded = count;
            
            int added = 0;
            
            AudioManager.Instance.Play(this.soundReward);
            
            for (int i = 0; i < spawnCount; i++)
            {
                Image newIcon = Instantiate(original: icon, parent: transform);

                newIcon.gameObject.SetActive(true);
                newIcon.transform.position = position;
                
                
                Sequence sequence = DOTween.Sequence();
                // First leg goes to a random point within 180 units scaled by scaleFactor. Later
                // icons take longer (0.3 s plus 0.05 s per index), so their arrivals are
                // staggered.
                sequence.Append(newIcon.transform.DOMove(position + UnityEngine.Random.insideUnitCircle * 180f * this.scaleFactor, 0.3f + i * 0.05f).SetEase(Ease.OutQuad));
                // The target position is read when the sequence is built, so the icon does not
                // follow the panel if it moves during flight.
                sequence.Append(newIcon.transform.DOMove(target.transform.position, 0.3f + i * 0.03f).SetEase(Ease.InQuad));
                
                sequence.OnComplete(action: () =>
                {
                    Destroy(obj: newIcon.gameObject);
                    added++;

                    if (this.soundFinished != null)
                    {
                        AudioManager.Instance.Play(this.soundFinished);
                    }
                    
                    // Checked again because the target may have been destroyed while icons were
                    // still flying.
                    if (target != null)
                    {
                        // Each arrival adds 1/spawnCount to lerp. For example, count 50 with 5
                        // icons gives pending values of 40, 30, 20, 10 and 0.
                        lerp += 1f / spawnCount;
                        target.valueToBeAdded = Mathf.RoundToInt(Mathf.Lerp(a: valueToBeAdded, b: 0f, lerp));

                        if (added >= spawnCount)
                        {
                            // The last arrival forces zero, since the summed float fractions may
                            // not reach exactly 1.
                            target.valueToBeAdded = 0;
                        }
                    }
                });
                
                sequence.Play();
            }
        }

        private void Update()
        {
            // Width in pixels divided by the 1242 reference width.
            scaleFactor = Screen.width / 1242f;
        }
    }
}
