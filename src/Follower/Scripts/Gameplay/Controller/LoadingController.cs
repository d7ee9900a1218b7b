/*
 * Loading screen that fills the progress bar over delayLoading seconds while a deltaTime counter
 * reaches the same delay, then asks MenuController to load the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Albeza;
using Five;

namespace Follower
{
	public class LoadingController : MonoBehaviour
	{
		public float delayLoading = 5.0f;
		public Slider progressBar;
		
		private float counterLoading;
		private bool isDoneLoading;
		
		private void Start()
		{
			FadeController.Hide ();
			counterLoading = 0f;
			isDoneLoading = false;
			
			progressBar.value = 0f;
			progressBar.DOValue(1f, delayLoading);
		}
		
		private void Update()
		{
			if(!isDoneLoading)
			{
				if(counterLoading < delayLoading)
				{
					counterLoading += Time.deltaTime;
				}
				else
				{
					// The flag is set before the call so the load is requested once, not again on
					// later frames.
					isDoneLoading = true;
					SceneSingleton<MenuController>.Instance.LoadGameScene();
				}
			}
		}
	}
}
