/*
 * Holds serializable camera tuning values, and the constructor assigns defaults such as sizes 10
 * to 25, FOV 30 to 50 and a height range of 19 to 25.
 */
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
	[Serializable]
	public partial class CameraSettings
	{
		public Vector3 MovingCameraOffset;

		public bool RotateForTeam = true;

		public float MinSize = 10f;

		public float MaxSize = 25f;

		public float MinFov = 30f;

		public float MaxFov = 50f;

		public float FollowSpeed;

		public float FollowSpeedWhenTactic;

		/// <summary>
		/// x is the lowest and y the highest camera height that the camera aspect clamps to.
		/// </summary>
		public Vector2 HeightRange;

		public float MoveDirectionOffset;

		public float AdditionalCameraOffsetCoefficient;

		public float CameraTimeDelta;

		public float TacticsModeMobileSpeedModificator;

		public CameraSettings()
		{
			MinSize = 10f;
			MaxSize = 25f;
			MinFov = 30f;
			MaxFov = 50f;
			FollowSpeed = 4f;
			FollowSpeedWhenTactic = 6f;
			HeightRange = new Vector2(19f, 25f);
			MoveDirectionOffset = 5f;
			MovingCameraOffset = new Vector3(16f, 0f, 0f);
			AdditionalCameraOffsetCoefficient = 2f;
			CameraTimeDelta = 0.715f;
			TacticsModeMobileSpeedModificator = 2f;
		}
	}
}
