/*
 * Runs the end-of-round results panel: it stores the round's numbers, plays a timed DOTween
 * sequence that brings each panel element into view, counts up a follower total while filling a
 * progress slider, and pays out coins and experience. The outer controller's
 * InitializeUserInterface picks a reward type, alternating it through SecurePrefs, and hands the
 * values to the nested UserInterface. ShowUserInterface then starts the sequence and stores the
 * list of spawned objects. The button handlers show ads through the singleton ad controller, then
 * fade out, destroy that list, unload the round's scenes and additively load either "Menu" or
 * "Game".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Five;
using Albeza;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Follower
{
	public class ResultSoloController : SceneSingleton<ResultSoloController>
	{
		[System.Serializable]
		public class UserInterface : BaseUserInterfacePanel
		{
			[System.Serializable]
			public class Progress
			{
				[System.Serializable]
				public class Bar
				{
					[System.Serializable]
					public class PointOfInterest
					{
						[System.Serializable]
						public class Point
						{
							public RectTransform itself ;
							public TextMeshProUGUI textValue ;

							public void Initialize(  Vector3 anchoredPosition )
							{
								itself.anchoredPosition = anchoredPosition ;
							}
							public void Initialize(  Vector3 anchoredPosition , int value )
							{
								itself.anchoredPosition = anchoredPosition ;
								textValue.text = value.Format() ;
							}
						}

						public RectTransform			 itself			   ;
						public Point[] 					 points			   ;

						/// <summary>
						/// Shows the first points up to the number of positions and hides the rest;
						/// positions beyond points.Length are ignored. With 5 points and 3
						/// positions, points 0-2 are placed and shown and points 3-4 are hidden.
						/// </summary>
						public void Initialize( Vector3[] anchoredPositions )
						{
							int anchoredPositionsCount = anchoredPositions.Length ;

							for ( int i = 0 ; i < points.Length ; i++ )
							{
								if ( i < anchoredPositionsCount )
								{
									points[i].itself.gameObject.SetActive( true ) ;

									points[i].Initialize( anchoredPositions[i] ) ;
								}
								else
								{
									points[i].itself.gameObject.SetActive( false ) ;
								}
							}
						}
						public void Initialize( Vector3[] anchoredPositions , int[] values )
						{
							// Uses the shorter of the two arrays, so a point never gets a position
							// without a value.
							int activeLength = anchoredPositions.Length < values.Length ? anchoredPositions.Length : values.Length ;

							for ( int i = 0 ; i < points.Length ; i++ )
							{
								if ( i < activeLength )
								{
									points[i].itself.gameObject.SetActive( true ) ;

									points[i].Initialize( anchoredPositions[i] , values[i] ) ;
								}
								else
								{
									points[i].itself.gameObject.SetActive( false ) ;
								}
							}
						}
					}

					public RectTransform			 itself			   ;
					public Slider 			 		 slider 		   ;
					public PointOfInterest			 pointOfInterest		   ;

					/// <summary>
					/// Expects at least one value and a nonzero last value, because every value is
					/// divided by the last one.
					/// </summary>
					public void Initialize( int [] pointProgressValues )
					{
						slider.value = 0f ;

						int count = pointProgressValues.Length ;

						var points = new Vector3[count] ;
						
						int lastPointValue = pointProgressValues[count-1] ;

						for ( int i = 0 ; i < count ; i++ )
						{
							int pointValue = pointProgressValues[i] ;
							// Scales each value against the last one, then shifts by -0.5, so
							// offsets span from minus half to plus half the bar width. With width
							// 400 and values {10, 20, 40}: 0.25, 0.5, 1 becomes -0.25, 0, 0.5,
							// giving x = -100, 0 and 200.
							float normalizedPoint = (float) pointValue / lastPointValue ;
							float point = normalizedPoint - .5f ;
							var anchoredPosition = ( Vector3.right * point * itself.sizeDelta.x ) ;
							points[i] = anchoredPosition ;
						}
						pointOfInterest.Initialize( points ) ;
					}
				}

				public RectTransform		 itself			   ;
				public TextMeshProUGUI		 textValue		   ;
				public Bar					 bar			   ;

				public void Initialize( int [] pointProgressValues )
				{
					// Resets the counter text here and the slider inside bar.Initialize, so the
					// count-up in Show starts from zero.
					textValue.text = 0.Format() ;

					bar.Initialize( pointProgressValues ) ;
				}
			}
			[System.Serializable]
			public class Reward
			{
				public RectTransform		 itself			   ;
				public TextMeshProUGUI		 textAmount		   ;

				public void Initialize( int amount )
				{
					textAmount.text = "+" + amount.Format() ;
				}
			}

			[Header( "Top Bar" )]
			public RectTransform	 	 topBar					  ;
			public PanelExperience 		 playerLevel 				  ;

			[Header( "Middle" )]
			public RectTransform		 textTimesUp				  ;
			public Progress				 progress				  ;
			[Header( "Reward" )]
			public Reward 				 rewardCoins 				  ;
			public Reward 				 rewardExperience 			  ;
			[Header( "Bottom" )]
			public RectTransform		 buttonFreeSpin				  ;
			public RectTransform		 buttonDoubleReward			  ;
			public RectTransform		 buttonFreeSkin			  ;
			public RectTransform		 buttonContinue				  ;
			public RectTransform		 buttonPlayAgain			  ;

			/// <summary>
			/// Each original value is captured when the element is hidden in Initialize, and is the
			/// target that Show tweens back to.
			/// </summary>
			protected Vector3				 originalPositionTopBar		  ;

			protected Vector3			 originalScaleTextTimesUp	  ;
			protected Vector3			 originalScaleProgress		  ;
			protected Vector3			 originalScaleRewardCoins	  ;
			protected Vector3			 originalScaleRewardExperience ;
			protected Vector3			 originalScaleButtonFreeSpin  ;
			protected Vector3			 originalScaleButtonDoubleReward;
			protected Vector3			 originalScaleButtonFreeSkin  ;
			protected Vector3			 originalScaleButtonContinue  ;
			protected Vector3			 originalScaleButtonPlayAgain  ;
			
			/// <summary>
			/// Guards the hide-and-capture step so it runs only once. A second run would record the
			/// already hidden state as the original and tween to it.
			/// </summary>
			protected bool				 isInitialized				  ;

			protected int				 followerCount				  ;
			protected float				 progressValue				  ;

			protected int				 rewardType					  ;
			/// <summary>
			/// The defaults of 2 are only used when Show runs without the Initialize overload that
			/// takes values.
			/// </summary>
			protected int				 experienceGain				  = 2	;
			protected int				 coinGain					  = 2   ;
			protected override void Initialize()
			{
				base.Initialize() ;
				// base.Initialize still runs on every call; only the local setup below is skipped
				// after the first one.
				if ( isInitialized == true ) return ;

				// Every element is moved to its hidden state (transparent, off to the left, or
				// zero scale) and deactivated, so Show can animate each one back in.
				originalColorBackground 	 = background.SetToTransparent() ;
				originalPositionTopBar		 = topBar.SetToLeftLocal() ;
				originalScaleTextTimesUp	 = textTimesUp.SetToZeroScale() ;
				originalScaleProgress		 = progress.itself.SetToZeroScale() ;
				originalScaleRewardCoins	 = rewardCoins.itself.SetToZeroScale() ;
				originalScaleRewardExperience= rewardExperience.itself.SetToZeroScale() ;
				originalScaleButtonFreeSpin  = buttonFreeSpin.SetToZeroScale() ;
				originalScaleButtonDoubleReward=buttonDoubleReward.SetToZeroScale() ;
				originalScaleButtonFreeSkin  = buttonFreeSkin.SetToZeroScale() ;
				originalScaleButtonContinue  = buttonContinue.SetToZeroScale() ;
				originalScaleButtonPlayAgain = buttonPlayAgain.SetToZeroScale() ;

				rewardCoins.Initialize( 0 ) ;
				rewardExperience.Initialize( 0 ) ;

				background.gameObject.SetActive( false ) ;
				topBar.gameObject.SetActive( false ) ;
				textTimesUp.gameObject.SetActive( false ) ;
				progress.itself.gameObject.SetActive( false ) ;
				rewardCoins.itself.gameObject.SetActive( false ) ;
				rewardExperience.itself.gameObject.SetActive( false ) ;
				buttonFreeSpin.gameObject.SetActive( false ) ;
				buttonDoubleReward.gameObject.SetActive( false ) ;
				buttonFreeSkin.gameObject.SetActive( false ) ;
				buttonContinue.gameObject.SetActive( false ) ;
				buttonPlayAgain.gameObject.SetActive( false ) ;

				isInitialized 				 = true ;
			}
			public void InitializeEmpty()
			{
				Initialize() ;
			}
			/// <summary>
			/// Only stores values for Show and the spawn methods; it doesn't run the hide step. A
			/// null pointProgressValues leaves the bar and its points as they were.
			/// </summary>
			public void Initialize( int followerCount , float progressValue , int experienceGain , int coinGain, int [] pointProgressValues = null,int rewardType = 0 )
			{
				this.followerCount 	= followerCount ;
				this.progressValue 	= progressValue ;
				this.experienceGain = experienceGain ;
				this.coinGain 		= coinGain ;
				this.rewardType    = rewardType;
				if ( pointProgressValues != null )
				{
					progress.Initialize( pointProgressValues ) ;
				}
			}

			/// <summary>
			/// Builds one sequence in which each step is inserted at timeNext, which advances by
			/// the animation duration or half of it. With d = 0.5, base.Show returning 0 and no ad
			/// button, the times are: background 0, top bar 0.5, "times up" 0.75, progress grows to
			/// 1.5x at 1.0 and settles at 1.25, rewards grow at 1.25 and settle at 1.5, and the
			/// change-scene button appears at 1.5 + 0.5 + 2 = 4.0. The method returns 4.25 without
			/// waiting for the sequence.
			/// </summary>
			public override float Show()
			{
				Initialize() ;

				// Read before SpawnExperience adds the gain, and used below to start the level
				// panel from the value minus the gain.
				long experienceCurrent = UserData.Experience ;

				rewardCoins.Initialize( coinGain ) ;
				rewardExperience.Initialize( experienceGain ) ;

				float timeNext = base.Show() ;
				
				var sequence = DOTween.Sequence() ;
				
				// Fades the background to 200/255 alpha (about 78%), not full opacity.
				sequence.Insert( timeNext , background.gameObject.Show( background.DOFade( 200f / 255f , animationDuration ) ) ) ;
				timeNext += animationDuration ;
				
				sequence.Insert( timeNext , topBar.gameObject.Show( topBar.DOLocalMove( originalPositionTopBar , animationDuration , false ) ) ) ;
				timeNext += animationDuration / 2f ;
				
				sequence.Insert( timeNext ,  textTimesUp.gameObject.Show( textTimesUp.DOScale( originalScaleTextTimesUp , animationDuration ) ) ) ;
				timeNext += animationDuration / 2f ;
				sequence.Insert( timeNext , progress.itself.gameObject.Show( progress.itself.DOScale( originalScaleProgress * 1.5f , animationDuration / 2f ) ) ) ;
				timeNext += animationDuration / 2f ;
				// The count-up and slider fill start only once the progress element has settled
				// back to its original scale.
				sequence.Insert( timeNext , progress.itself.gameObject.Show( progress.itself.DOScale( originalScaleProgress , animationDuration ).OnComplete( () => {
					
	
					int startCount = 0 ;
					var valueCount = followerCount ;

					// Tweens a local int from 0 to followerCount over four durations, writing it
					// to the text at start, on each update and at the end, so the final number is
					// shown.
					DOTween.To( () => startCount , x => startCount = x , valueCount , animationDuration * 4 ).OnStart( () => {
						progress.textValue.text = startCount.Format() ;
					}).OnUpdate( () => {
						progress.textValue.text = startCount.Format() ;
					}).OnComplete( () => {
						progress.textValue.text = startCount.Format() ;
					} ) ;
					
					// Uses the same four-duration span as the counter, so both finish together.
					progress.bar.slider.DOValue( progressValue , animationDuration * 4 ) ;
					playerLevel.Show( experienceCurrent -  experienceGain,experienceGain ) ;
				}))) ;

				// At most one reward-ad button is shown, and only while a rewarded ad is
				// available; when it is, later steps shift by half a duration.
				if ( Singleton<AlbezaController>.Instance.IsRewardedAdAvailable )
				{
					var buttonReward = buttonFreeSpin;
					var originalScaleButtonReward = originalScaleButtonFreeSpin;

					// For type 0 the remote value picks the button: 1 gives double reward,
					// anything else free spin. Any other type asks for free skin and uses free
					// spin when that button isn't assigned.
					if (rewardType == 0)
					{
						int rewardButtonType = RemoteVars.Get<int>("result_reward_type", "reward_type");
						if (rewardButtonType == 1)
						{
							buttonReward = buttonDoubleReward;
							originalScaleButtonReward = originalScaleButtonDoubleReward;
						}
					}
					else
					{
						if (buttonFreeSkin == null)
						{
							Debug.LogWarning("Button free skin haven't been initialized");
							buttonReward = buttonFreeSpin;
							originalScaleButtonReward = originalScaleButtonFreeSpin;
						}
						else
						{
							buttonReward = buttonFreeSkin;
							originalScaleButtonReward = originalScaleButtonFreeSkin;
						}
					}

					sequence.Insert( timeNext , buttonReward.gameObject.Show( buttonReward.DOScale( originalScaleButtonReward , animationDuration ) ) ) ;
					timeNext += animationDuration / 2f ;
				}
				
				sequence.Insert( timeNext ,  rewardCoins.itself.gameObject.Show( rewardCoins.itself.DOScale( originalScaleRewardCoins * 2f , animationDuration / 2f ) ) ) ;
				sequence.Insert( timeNext ,  rewardExperience.itself.gameObject.Show( rewardExperience.itself.DOScale( originalScaleRewardExperience * 2f , animationDuration / 2f ) ) ) ;
				timeNext += animationDuration / 2f ;
				// Coins and experience are granted from these completion callbacks, so they arrive
				// as each reward settles, not when Show is called.
				sequence.Insert( timeNext ,  rewardCoins.itself.gameObject.Show( rewardCoins.itself.DOScale( originalScaleRewardCoins , animationDuration / 2f ) ).OnComplete(()=> {
					SpawnCoins() ;
				} ) ) ;
				sequence.Insert( timeNext ,  rewardExperience.itself.gameObject.Show( rewardExperience.itself.DOScale( originalScaleRewardExperience , animationDuration / 2f ) ).OnComplete(()=> {	
					SpawnExperience() ;
				} ) ) ;
				timeNext += animationDuration ;
				// Adds a fixed two-second pause after the rewards before the scene-change button
				// appears.
				timeNext += 2f ;

				var buttonChangeScene 		 = buttonContinue ;
				Vector3 originalScaleButtonChangeScene = originalScaleButtonContinue ;
				// A remote value of 1 shows "play again"; any other value shows "continue".
				int changeSceneType = RemoteVars.Get<int>( "result_change_scene_type" , "scene_type" ) ;
				if( changeSceneType == 1 )
				{
					buttonChangeScene = buttonPlayAgain ;
					originalScaleButtonChangeScene = originalScaleButtonPlayAgain ; 
				}

				sequence.Insert( timeNext , buttonChangeScene.gameObject.Show( buttonChangeScene.DOScale( originalScaleButtonChangeScene , animationDuration ) ) ) ;
				timeNext += animationDuration / 2f ;

				return timeNext ;
			}

			/// <summary>
			/// Adds coinGain to the saved coins and plays the coin effect from the reward's
			/// position. Each call adds the amount again.
			/// </summary>
			public void SpawnCoins()
			{
				UserData.AddCoins(coinGain);
				Singleton<CurrencyEffectController>.Instance.SpawnCoins(coinGain, rewardCoins.itself.position,
					PanelCoin.Instance, Color.white);
			}
			public void SpawnExperience()
			{
				UserData.AddExperience(experienceGain);

				Singleton<CurrencyEffectController>.Instance.SpawnExperience(experienceGain,
					rewardExperience.itself.position, PanelExperience.Instance, Color.white);
			}
		}

		[HeaderAttribute("User Interface")]
		public UserInterface userInterface ;

		private List<GameObject> allInstantiatedGameObject;

		[HeaderAttribute("Audio Clip")]
		public AudioClip	audioClipWin ;

		public void InitializeUserInterface()
		{
			userInterface.InitializeEmpty() ;
		}
		/// <summary>
		/// Alternates the reward type against the saved one: after 0 it tries 1 (free skin), after
		/// anything else it uses 0. Type 1 falls back to 0 when no cosmetic id comes back or a
		/// limited-duration cosmetic already exists. The saved value is the one actually used, so
		/// after a fallback the next call tries the skin again.
		/// </summary>
		public void InitializeUserInterface( int followerCount , float progress , int experienceGain , int coinGain, int [] pointProgressValues = null)
		{	
			int rewardType = 0;
			int lastRewardType = SecurePrefs.GetInt("user_last_reward_type");
			if (lastRewardType == 0)
			{
				rewardType = 1;
			}
			else
			{
				rewardType = 0;
			}
			
			if (rewardType == 1)
			{
				// Kept in the field so FreeSkin can grant this same cosmetic after the ad.
				cosmeticId = Cosmetics.GenerateLimitedDurationCosmetics();
				if ( string.IsNullOrEmpty( cosmeticId ) || Cosmetics.IsExistLimitedDurationCosmetic() == true )
				{	
					rewardType = 0;
				}
				else
				{
					AppController.Instance.UpdateFreeSkinMesh( cosmeticId ) ;
				}
				
			}
			
			SecurePrefs.SetInt("user_last_reward_type", rewardType);

			userInterface.Initialize( followerCount , progress , experienceGain , coinGain , pointProgressValues ,rewardType) ;
		}

		public void ShowUserInterface(List<GameObject> allInstantiatedGameObject)
		{
			StartCoroutine( ShowUserInterfaceCoroutine( allInstantiatedGameObject, 0f ) ) ;
		}

		/// <summary>
		/// The list is stored only after the delay and the Show call; DestroyAllObject reads it
		/// when the scene changes.
		/// </summary>
		public IEnumerator ShowUserInterfaceCoroutine(List<GameObject> allInstantiatedGameObject, float delay = 0f )
		{
			yield return new WaitForSeconds( delay ) ;
			userInterface.Show() ;
			this.allInstantiatedGameObject = allInstantiatedGameObject;
		}

		/// <summary>
		/// Leaves for the menu only on a successful ad, and sets the static
		/// MenuController.loadGacha flag before loading.
		/// </summary>
		public void FreeSpin()
		{
			AppController.Instance.DisableInputIfRewardedAvailable();
			Singleton<AlbezaController>.Instance.ShowRewardedAd(success =>
			{
				if( success == true )
				{
					AppController.Instance.IncrementWatchAdsMission();
					MenuController.loadGacha = true;
					LoadMenu();
				}
			}, "Game" ) ;
		}
		
		/// <summary>
		/// Calls both spawn methods a second time, which adds the same coin and experience gains
		/// again. The screen stays open.
		/// </summary>
		public void DoubleReward()
		{
			AppController.Instance.DisableInputIfRewardedAvailable();
			Singleton<AlbezaController>.Instance.ShowRewardedAd(success =>
			{
				if( success == true )
				{
					AppController.Instance.IncrementWatchAdsMission();
					userInterface.SpawnCoins();
					userInterface.SpawnExperience();
				}
			}, "Game" ) ;
		}

		public void FreeSkin()
		{
			AppController.Instance.DisableInputIfRewardedAvailable();
			Singleton<AlbezaController>.Instance.ShowRewardedAd(success =>
			{
				if( success == true )
				{
					AppController.Instance.IncrementWatchAdsMission();
					if ( string.IsNullOrEmpty( cosmeticId ) == false )
					{
						// Saves the grant time in UTC ticks under a key built from the cosmetic
						// id, and equips that id.
						SecurePrefs.SetLong( "limited_duration_cosmetic" + cosmeticId , DateTime.UtcNow.Ticks ) ;
						SecurePrefs.SetString( "user_equipped_cosmetic" , cosmeticId ) ;
					}

					LoadMenu();
				}
			}, "Game" ) ;
		}

		/// <summary>
		/// Input stays off during the fade and comes back inside the callback, just before the
		/// tracked objects are destroyed and the scenes are swapped.
		/// </summary>
		public void LoadMenu()
		{	
			Singleton<AlbezaController>.Instance.DisableInput() ;
			FadeController.Show( () => 
			{
				SceneSingleton<MainController>.Instance.OriginalBackgroundMusic( false ) ;
				Singleton<AlbezaController>.Instance.EnableInput() ;
				DestroyAllObject();
				// The map scene is unloaded by the name saved in SecurePrefs, then "Game" and
				// "ResultSolo", before "Menu" is loaded additively.
				SceneManager.UnloadSceneAsync( SecurePrefs.GetString( "user_map_scene_name" ) ) ;
				SceneManager.UnloadSceneAsync( "Game" ) ;
				SceneManager.UnloadSceneAsync( "ResultSolo" ) ;
				SceneManager.LoadScene( "Menu" , LoadSceneMode.Additive ) ;
			}) ;
		}

		string cosmeticId ;
		public void Continue()
		{

			// The menu load isn't held for the ad: LoadMenu runs right after the request, and the
			// callback only counts a successful view.
			Singleton<AlbezaController>.Instance.ShowInterstitialAd(success =>
			{
				if( success == true )
				{	
					Singleton<AppController>.Instance.IncrementWatchAdsMission();
				}

				
			});	
			LoadMenu();

		}
		
		/// <summary>
		/// Does the same ad request and fade as Continue, but loads "Game" again in place of
		/// "Menu".
		/// </summary>
		public void PlayAgain()
		{
			Singleton<AlbezaController>.Instance.ShowInterstitialAd(success =>
			{
				if( success == true )
				{
					Singleton<AppController>.Instance.IncrementWatchAdsMission();
				}
			});

			Singleton<AlbezaController>.Instance.DisableInput() ;
			FadeController.Show( () => 
			{ 
				Singleton<AlbezaController>.Instance.EnableInput() ;
				DestroyAllObject();
				SceneManager.UnloadSceneAsync( SecurePrefs.GetString( "user_map_scene_name" ) ) ;
				SceneManager.UnloadSceneAsync( "Game" ) ;
				SceneManager.UnloadSceneAsync( "ResultSolo" ) ;
				SceneManager.LoadScene( "Game" , LoadSceneMode.Additive ) ;
			}) ;
		}
		
		public void DestroyAllObject()
		{
			// i only advances past null entries. When all entries are non-null, i stays 0 and each
			// pass destroys the front object and removes it: {A, B} becomes {B}, then empty.
			for ( int i = 0 ; i < allInstantiatedGameObject.Count ; )
			{
				if ( allInstantiatedGameObject[i] != null )
				{
					Destroy( allInstantiatedGameObject[i] ) ;
					allInstantiatedGameObject.RemoveAt(0);
				}
				else
				{
					i++;
				}
			}
		}
	}
}
