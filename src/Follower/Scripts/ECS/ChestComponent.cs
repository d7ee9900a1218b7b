/*
 * Holds a chest's icon, explosion sound and player-collision event for editor setup, and clears
 * that event's listeners when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Follower
{
	public class ChestComponent : MonoBehaviour
	{
		#region EditorFields

		public Sprite icon;
		public AudioClip sfxExplode;
		public UnityEvent OnCollideWithPlayerEvent;

		#endregion

		public void OnDestroy()
		{
			if (OnCollideWithPlayerEvent != null)
				OnCollideWithPlayerEvent.RemoveAllListeners();
		}
	}
}
