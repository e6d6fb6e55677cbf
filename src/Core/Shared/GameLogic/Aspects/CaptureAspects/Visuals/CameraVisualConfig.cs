/*
 * Asset config for the camera aspect, with default settings, per-match-type overrides searched in
 * list order, match types that skip team rotation, and a tutorial flag that makes the camera
 * follow its own owner.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.Matchmaking;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Visual;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
	[Serializable]
	[CreateAssetMenu(fileName = "CameraVisualConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/CameraVisualConfig", order = 2)]
	public class CameraVisualConfig : AspectConfigBase<ICameraVisualAspect, CameraVisualAspect>
	{
		public CameraSettings DefaultCameraSettings;

		public List<CameraModeSettings> ModeSettings;

		[SerializeField]
		public List<MatchType> RotationIgnoredMatchTypes = new List<MatchType>();

		public bool IsTutorialCamera;
	}
}
