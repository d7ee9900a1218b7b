/*
 * Makes the camera follow a target from a rotated offset whose length is chosen by follower count.
 * Start loads the zoom distances from a comma-separated remote value into the serialized table.
 * SetTarget snaps the camera into place, and LateUpdate smooth-damps it toward the target each
 * frame.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Follower
{
	public class CameraController : Five.SceneSingleton<CameraController>
	{
		public Camera MainCamera
		{
			get
			{
				if (this.mainCamera == null)
				{
					this.mainCamera = Camera.main;
				}
				return this.mainCamera;
			}
		}

		private float CurrentDistance
		{
			get
			{
				return this.offsetData[this.offsetDataIndex].distance;
			}
		}

		private void Start()
		{
			string zoomDistanceValue = Five.RemoteVars.Get<string>("player_camera", "zoom_distance");
			float[] distances = (from str in zoomDistanceValue.Split(new char[]
			{
				','
			})
			select float.Parse(str, System.Globalization.CultureInfo.InvariantCulture)).ToArray<float>();
			// There must be at least as many parsed values as table entries, or indexing distances
			// throws.
			for (int i = 0; i < this.offsetData.Length; i++)
			{
				this.offsetData[i].distance = distances[i];
			}
			this.UpdateOffset(0);
		}

		public void SetTarget(Transform target, Quaternion pov)
		{
			this.target = target;
			this.pov = pov;
			// Places the camera at once instead of smoothing it in from its old position.
			base.transform.position = target.transform.position + pov * this.currentOffset * this.CurrentDistance;
			this.MainCamera.transform.LookAt(target.transform);
		}

		/// <summary>
		/// Moves to the last entry whose followersCount is at most count, and never moves back
		/// down. With thresholds 0, 5 and 12, a count of 7 selects entry 1, and a later count of 3
		/// keeps entry 1.
		/// </summary>
		public void UpdateOffset(int count)
		{
			for (int i = 0; i < this.offsetData.Length; i++)
			{
				CameraController.OffsetData offsetData = this.offsetData[i];
				if (count >= offsetData.followersCount && this.offsetDataIndex < i)
				{
					this.offsetDataIndex = i;
				}
			}
		}

		private void LateUpdate()
		{
			if (this.target == null)
			{
				return;
			}
			Vector3 desiredPosition = this.target.position + this.pov * this.currentOffset * this.CurrentDistance;
			Vector3 smoothedPosition = Vector3.SmoothDamp(base.transform.position, desiredPosition, ref this.vel, this.smoothing);
			base.transform.position = smoothedPosition;
		}

		[SerializeField]
		private CameraController.OffsetData[] offsetData;

		[SerializeField]
		private Vector3 currentOffset = Vector3.up;

		private int offsetDataIndex;

		private Vector3 vel;

		private Quaternion pov;

		private Camera mainCamera;

		private Transform target;

		private float smoothing = 0.15f;

		[Serializable]
		private struct OffsetData
		{
			[Tooltip("The current offset distance value")]
			public float distance;

			public int followersCount;
		}
	}
}
