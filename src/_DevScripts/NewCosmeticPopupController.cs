/*
 * Shows a popup for a newly gained cosmetic and unloads its own scene when dismissed. Initialize
 * hands the id to the nested UserInterface. Its Show method blocks input, hides the player meshes
 * and plays a timed DOTween sequence of fades, a player preview and confetti. It re-enables input
 * once that sequence's length has passed. Hide rewinds the same sequence, shrinks the meshes and
 * circle, and after the same length re-enables input and runs a callback. Show must run before
 * Hide, because Hide uses the sequence and the idle-component list that Show creates.
 */
using System;
using DG.Tweening;
using Five;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Follower
{
    public class NewCosmeticPopupController : SceneSingleton<NewCosmeticPopupController>
    {
        public UserInterface UI;
        
        public void Initialize(string cosmeticId)
        {
            UI.Show(cosmeticId);
        }
        
        public void Hide()
        {
            // The unload goes in as a callback, so the scene stays loaded until the hide timer
            // finishes; unloading right away would cut the animation off.
            UI.Hide(() => SceneManager.UnloadSceneAsync("NewCosmeticPopup"));
        }
        
        /// <summary>
        /// Serializable, so Unity shows these fields on the controller in the inspector.
        /// </summary>
        [Serializable]
        public class UserInterface
        {
            [Header("PLAYER MESH COMPONENTS")]
            public PlayerMeshUpdater[] playerMeshes;
            public PlayerFaceUpdater[] playerFaces;
            public PlayerRadiusDrawer playerCircleRadius;


            [Header("AUDIO COMPONENTS")]
            public AudioClip sfxConfetti;

            [Header("UI COMPONENTS")] 
            public CanvasGroup overlay;
            public Image imageLightSpot;
            public CanvasGroup canvasGroupLightCircle;
            public RawImage rawImagePlayer;
            public RectTransform particleConfetti;
            public RectTransform particleConfettiSpawnPos;
            public RectTransform panelButtonOkay;
            public CanvasGroup canvasGroupOkay;
            public TextMeshProUGUI textYouGotSkin;

            /// <summary>
            /// Idle settings saved before the idle component is turned off, so AnimatePlayers can
            /// put them back after each mesh lands.
            /// </summary>
            private struct IdleData
            {
                public float minTimer;
                public float maxTimer;
                public float power;
            }
            
            /// <summary>
            /// Local height above the saved position that each mesh drops from; a mesh saved at y
            /// 1.0 starts at y 1.5 and moves down.
            /// </summary>
            private float playerAnimationYOffset = 0.5f;
            

            private System.Collections.Generic.List<FollowerIdleAnimationComponent> allPlayerIdleComponent;
            private System.Collections.Generic.List<IdleData> originalIdleComponentValues;
            private System.Collections.Generic.List<UnityEngine.Vector3> allPlayerOriginalPos;
            private System.Collections.Generic.List<UnityEngine.Vector3> allPlayerOriginalScale;
            private UnityEngine.Vector3 originalParticleConfettiScale;
            private Sequence animationSequence;
            private float originalPlayerRadius;
            
            public void Show(string cosmeticId)
            {
                Singleton<Albeza.AlbezaController>.Instance.DisableInput();
                
                InitializePlayerInitialPosition();

                // Confetti goes back to its spawn point and stays inactive until the 0.75 s
                // callback turns it on.
                particleConfetti.anchoredPosition = particleConfettiSpawnPos.anchoredPosition;
                particleConfetti.gameObject.SetActive(false);
                rawImagePlayer.gameObject.SetActive(false);

                // The callbacks go on their own sequence, so they are not part of
                // animationSequence and are not replayed or rewound when Hide rewinds it.
                var audioSequence = DOTween.Sequence();
                
                animationSequence = DOTween.Sequence();
                // Auto-kill is off so the sequence still exists after it completes and Hide can
                // rewind it.
                animationSequence.SetAutoKill(false);
                
                //  overlay fade-in
                animationSequence.Insert(0f, overlay.DOFade(0, 0.25f).From());
                
                //  light spot fade-in
                animationSequence.Insert(0.3f, imageLightSpot.DOFillAmount(0, 0.25f).From());
                // Join starts at the same time as the tween inserted just before it, so the circle
                // fade runs alongside the light fill from 0.3 s.
                animationSequence.Join(canvasGroupLightCircle.DOFade(0,   0.25f).From());

                //  you got a skin message fade-in
                animationSequence.Insert(0.5f, textYouGotSkin.transform.DOScale(0, 0.25f).From().SetEase(Ease.OutBack));
                animationSequence.Join(textYouGotSkin.DOFade(0, 0.25f).From());
                
                //  player image fade-in and animate
                audioSequence.InsertCallback(0.7f, () =>
                {
                    rawImagePlayer.gameObject.SetActive(true);
                    UpdatePlayerMesh(cosmeticId);
                    AnimatePlayers();
                });
                
                //  confetti particle spawn and play
                audioSequence.InsertCallback(.75f, () =>
                {
                    Singleton<AudioManager>.Instance.Play(sfxConfetti);
                    particleConfetti.gameObject.SetActive(true);
                });
                
                // This is the last tween to end, at 0.85 + 0.25 = 1.1 s, which makes the
                // sequence's Duration 1.1; the callbacks at 0.7 and 0.75 s do not count.
                animationSequence.Insert(0.85f, panelButtonOkay.DOScale(0, 0.25f).From().SetEase(Ease.OutBack));
                animationSequence.Join(canvasGroupOkay.DOFade(0,   0.25f).From());
                
                var timer = animationSequence.Duration();
                // A throwaway tween counts the value down from 1.1 to 0 over 1.1 s and acts purely
                // as a delay before input comes back.
                DOTween.To(() => timer, x => timer = x, 0, timer).OnComplete(() =>
                {
                    Singleton<Albeza.AlbezaController>.Instance.EnableInput();
                });
            }

            public void Hide(Action callback)
            {
                Singleton<Albeza.AlbezaController>.Instance.DisableInput();

                // Duration is read before rewinding; the timer below waits that long before it
                // re-enables input and calls the callback.
                var duration = animationSequence.Duration();
                animationSequence.SmoothRewind();

                // The idle animation is stopped so its jumps do not fight the scale-down tweens.
                for (var i = 0; i < allPlayerIdleComponent.Count; i++)
                {
                    var c = allPlayerIdleComponent[i];
                    c.systemEnabled = false;
                }

                for (var i = 0; i < playerMeshes.Length; i++)
                {
                    playerMeshes[i].transform.DOScale(0, 0.25f).SetDelay(0.05f).SetEase(Ease.InBack);
                }

                // The circle shrinks only if it has a radius to lose.
                if (playerCircleRadius.radius > 0)
                {
                    DOTween.To(() => playerCircleRadius.radius, x => playerCircleRadius.radius = x, 0, 0.25f)
                        .SetEase(Ease.OutBack);
                }

                DOTween.To(() => duration, x => duration = x, 0, duration).OnComplete(() =>
                {
                    Singleton<Albeza.AlbezaController>.Instance.EnableInput();
                    callback?.Invoke();
                });
            }

            /// <summary>
            /// Saves the circle radius and, for each mesh, its idle settings, position and scale,
            /// then sets radius and scale to zero so nothing shows before the 0.7 s reveal. The
            /// lists are rebuilt on every call, so their indexes always match playerMeshes.
            /// </summary>
            private void InitializePlayerInitialPosition()
            {
                originalPlayerRadius = playerCircleRadius.radius;
                playerCircleRadius.radius = 0;

                allPlayerIdleComponent = new System.Collections.Generic.List<FollowerIdleAnimationComponent>(playerMeshes.Length);
                originalIdleComponentValues = new System.Collections.Generic.List<IdleData>(playerMeshes.Length);
                allPlayerOriginalPos = new System.Collections.Generic.List<UnityEngine.Vector3>(playerMeshes.Length);
                allPlayerOriginalScale = new System.Collections.Generic.List<UnityEngine.Vector3>(playerMeshes.Length);

                for (var i = 0; i < playerMeshes.Length; i++)
                {
                    var player = playerMeshes[i];
                    // The lookup checks the mesh's own object first, then its parents.
                    var idleComponent = playerMeshes[i].GetComponentInParent<FollowerIdleAnimationComponent>();
                    originalIdleComponentValues.Add(new IdleData
                    {
                        minTimer = idleComponent.minAnimationTimer, 
                        maxTimer = idleComponent.maxAnimationTimer, 
                        power = idleComponent.jumpPower
                    });

                    idleComponent.systemEnabled = false;
                    allPlayerIdleComponent.Add(idleComponent);
                    allPlayerOriginalPos.Add(player.transform.localPosition);
                    allPlayerOriginalScale.Add(player.transform.localScale);
                    player.transform.localScale = UnityEngine.Vector3.zero;
                }
            }

            /// <summary>
            /// The meshes take the new cosmetic id, while the circle colour and faces use the
            /// values stored under "user_equipped_circle" and "user_equipped_face".
            /// </summary>
            void UpdatePlayerMesh(string id)
            {
                for (var i = 0; i < playerMeshes.Length; i++)
                {
                    playerMeshes[i].UpdateMesh(id);
                }
                playerCircleRadius.UpdateColor(SecurePrefs.GetString("user_equipped_circle"));
                for (int i = 0; i < playerFaces.Length; i++)
                {
                    playerFaces[i].UpdateFace(SecurePrefs.GetString("user_equipped_face"));
                }
            }

            void AnimatePlayers()
            {
                for (var i = 0; i < playerMeshes.Length; i++)
                {
                    var player = playerMeshes[i];
                    
                    // Completing any running tweens on the transform, and their callbacks, keeps
                    // leftover tweens from overriding the reset below.
                    player.transform.DOComplete(true);
                    allPlayerIdleComponent[i].systemEnabled = false;
                    player.transform.localPosition = allPlayerOriginalPos[i] + UnityEngine.Vector3.up * playerAnimationYOffset;
                    // This zero scale is replaced three lines later, so the mesh appears at its
                    // full saved scale as it starts to drop.
                    player.transform.localScale = UnityEngine.Vector3.zero;
                    
                    // The index is copied because the loop variable would be shared by all the
                    // closures.
                    var playerIndex = i;
                    player.transform.localScale = allPlayerOriginalScale[i];
                    // After the 0.25 s drop, the saved idle settings are put back and the idle
                    // animation is turned on again for that mesh.
                    player.transform.DOLocalMove(allPlayerOriginalPos[i], 0.25f).OnComplete((() =>
                    {
                        var idleAnimationComponent = allPlayerIdleComponent[playerIndex];
                        var idleData = originalIdleComponentValues[playerIndex];
                        idleAnimationComponent.minAnimationTimer = idleData.minTimer;
                        idleAnimationComponent.maxAnimationTimer = idleData.maxTimer;
                        idleAnimationComponent.jumpPower = idleData.power;
                        idleAnimationComponent.systemEnabled = true;
                    }));
                }
                
                // The circle grows from zero back to its saved radius; OutBack makes it overshoot
                // slightly before settling.
                playerCircleRadius.radius = 0;
                DOTween.To(() => playerCircleRadius.radius, x => playerCircleRadius.radius = x,
                        originalPlayerRadius, 0.25f)
                    .SetEase(Ease.OutBack);
            }
        }
    }
}
