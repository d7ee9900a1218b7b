/*
 * Loads scenes additively on top of the open ones and records which names are open, in load order,
 * so callers can query, unload one, unload the newest, or unload all. sceneDict maps each name to
 * its Scene once loading settles, holding null until then, and scenes keeps the order that Back
 * and DestroyAll rely on. The sceneUnloaded handler drops a name from both collections whenever
 * Unity unloads that scene. ShowScene starts a coroutine that records the name first and looks the
 * scene up a frame later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Five
{
    public sealed class AdditiveSceneManager : Singleton<AdditiveSceneManager>
	{
		private Dictionary<string, Scene?> sceneDict;
        private List<string> scenes;

		protected override void Awake()
		{
            base.Awake();
            
            sceneDict = new Dictionary<string, Scene?>();

            scenes = new List<string>();

            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnSceneUnloaded(Scene scene)
        {
            // Removing a name that was already dropped by DestroyScene or DestroyAll does nothing,
            // so the two paths can overlap.
            sceneDict.Remove(scene.name);
            scenes.Remove(scene.name);
        }

        public void ShowScene(string sceneName, Action<bool, Scene> callback = null)
        {
            StartCoroutine(ShowSceneCoroutine(sceneName, callback));
        }

        private IEnumerator ShowSceneCoroutine(string sceneName, Action<bool, Scene> callback = null)
		{
            // Dictionary.Add throws if the name is still recorded, so showing the same scene twice
            // before it is unloaded fails here.
            sceneDict.Add(sceneName, null);
            scenes.Add(sceneName);

			SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);

            // A LoadScene call finishes in the next frame, so waiting one frame lets
            // GetSceneByName return the loaded scene.
            yield return null;
            
            var scene = SceneManager.GetSceneByName(sceneName);
			// A missing name means DestroyScene, DestroyAll or an unload removed it during the
			// wait, so the load counts as cancelled.
			if (sceneDict.ContainsKey(sceneName))
			{
				sceneDict[sceneName] = scene;
                if (callback != null)
                {
                    callback(true, scene);
                }
			}
			else
			{
				SceneManager.UnloadSceneAsync(sceneName);

				sceneDict.Remove(sceneName);
                scenes.Remove(sceneName);

                if (callback != null)
                {
                    callback(false, scene);
                }
            }
		}

		public bool IsSceneLoaded(string sceneName)
		{
			return sceneDict.ContainsKey(sceneName);
		}

		public void DestroyScene(string sceneName)
		{
			if (!sceneDict.ContainsKey(sceneName))
				return;

			SceneManager.UnloadSceneAsync(sceneName);
            
			sceneDict.Remove(sceneName);
            scenes.Remove(sceneName);
        }

        public void DestroyAll()
        {
            // Taking names from the front unloads scenes in the order they were shown.
            while (scenes.Count > 0)
            {
                var name = scenes[0];
                scenes.RemoveAt(0);

                sceneDict.Remove(name);
                
                SceneManager.UnloadSceneAsync(name);
            }
        }

        /// <summary>
        /// Unloads the most recently shown scene still recorded and returns false when none is.
        /// </summary>
        public bool Back()
        {
            if (scenes.Count > 0)
            {
                var name = scenes[scenes.Count - 1];
                DestroyScene(name);

                return true;
            }
            
            return false;
        }
	}
}
