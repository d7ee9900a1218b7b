/*
 * Queued action that additively loads the named scene when it starts and counts as complete once
 * Unity reports that scene loaded; a null name completes at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Five;

namespace Follower
{
	public class PromoAction : ActionQueue.Action
	{
		private string sceneName;
		
		public PromoAction(string sceneName)
		{
			this.sceneName = sceneName;
			
			start = Start;
			update = Update;
			completed = Completed;
		}

		public void Start()
		{
			if (sceneName == null) return;

			SceneManager.LoadScene(sceneName ,LoadSceneMode.Additive);
		}

		public void Update()
		{
			
		}

		public bool Completed()
		{
			// With no name no load was requested, so there is nothing to wait for.
			if (sceneName == null) return true;

			return SceneManager.GetSceneByName(sceneName).isLoaded;
		}
	}
}
