/*
 * Base class for game modes. It exposes three events and a set of virtual hooks whose defaults
 * (zero, false or no-op) subclasses override to set spawning, player counts and speed. It also
 * provides a timer formatter.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Follower
{
	public class GameFlowController : MonoBehaviour
	{
		public class OnInstantiatedGameObject : UnityEvent<GameObject> { }
		public OnInstantiatedGameObject OnInstantiatedGameObjectEvent = new OnInstantiatedGameObject();
        [HideInInspector] public UnityEvent OnGameStartedEvent = new UnityEvent();
        public class OnGameEnded : UnityEvent<int> { }
        [HideInInspector] public OnGameEnded OnGameEndedEvent = new OnGameEnded();

        /// <summary>
        /// Clears every listener on the three events. An override that skips base.OnDestroy leaves
        /// them attached.
        /// </summary>
        public virtual void OnDestroy()
        {
            OnInstantiatedGameObjectEvent.RemoveAllListeners();
            OnGameStartedEvent.RemoveAllListeners();
            OnGameEndedEvent.RemoveAllListeners();
        }
		public virtual float GetWinRate() { return 0f; }
		public virtual void InitializeGame() { }
		public virtual void InitializeAfterPlayerSpawned(Player player, List<Player> allPlayers) { }
		public virtual void SetAllInstantiatedObject(List<GameObject> allInstantiatedObject) { }
		public virtual bool IsSpeedConstant() { return false; }
		public virtual bool IsRandomizePOV() { return false; }
		public virtual bool StartsWithFollower() { return false; }
		public virtual bool SpawnSeparately() { return false; }
		public virtual bool SpawnInCircle() { return false; }
		public virtual int TotalPlayers() { return 0; }
		public virtual int TotalFollowers() { return 0; }

		/// <summary>
		/// Formats a second count as mm:ss, adding an hh: prefix only when there is at least one
		/// hour. Each part is zero-padded to two digits. For example, 3725 gives h=1, m=2, s=5,
		/// which yields "01:02:05", while 65 yields "01:05".
		/// </summary>
		public string ToTimer(long seconds)
		{
			long h = seconds / 3600;
			long m = (seconds % 3600) / 60;
			long s = seconds % 60;
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// An hour count of 100 or more prints all its digits unpadded.
			if(h > 0)
			{
				if(h < 10)
					builder.Append("0");
				builder.Append(h);
				builder.Append(":");
			}
			if(m < 10)
				builder.Append("0");
			builder.Append(m);
			builder.Append(":");
			if(s < 10)
				builder.Append("0");
			builder.Append(s);
			return builder.ToString();
		}
	}
}
