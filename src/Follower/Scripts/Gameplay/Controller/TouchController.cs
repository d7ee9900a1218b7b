/*
 * Turns drag events into player movement. A controller sets the player and camera rotation through
 * SetPlayer, and until then every handler returns early. Each drag moves and turns the player
 * toward the drag direction measured from where the drag began, and release stops it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Follower;
using Albeza;
using Five;

namespace Follower
{
	public class TouchController : SceneSingleton<TouchController>
	{
		private float dpi;
		private Vector2 initialPosition;
		private Player player;
		private Quaternion pov;
		public float maxDistanceInInch = .3f;
		
		private void Start()
		{
			// A zero or NaN dpi would make the divided deltas in OnDrag infinite or NaN.
			if (dpi == 0 || float.IsNaN (dpi)) 
			{
				dpi = 96.0f;
			}
		}

		public void SetPlayer(Player player, Quaternion pov)
		{
			this.player = player;
			this.pov = pov;
		}

		public void OnBeginDrag(BaseEventData data)
		{
			if (player == null) return;
			PointerEventData touch = (PointerEventData)data;
			initialPosition = touch.position;
		}
		public void OnDrag(BaseEventData data)
		{
			if (player == null) return;
			PointerEventData touch = (PointerEventData)data;
			Vector2 deltaPositionOnInch = (touch.position - initialPosition)/dpi;
			// Normalizing keeps only the direction: a drag of (30, 40) pixels becomes (0.6, 0.8),
			// mapped onto x and z.
			Vector2 nDeltaPositionInch = deltaPositionOnInch.normalized;
			Vector3 vector = new Vector3(nDeltaPositionInch.x, 0, nDeltaPositionInch.y);
			// Rotating by the stored view makes screen-up follow the camera's facing.
			vector = pov * vector;
			player.Move(vector);
			player.RotateMesh(vector, false);
		}

		public void OnRelease(BaseEventData data)
		{
			if (player == null) return;
			player.StopMove();
		}
	}
}
