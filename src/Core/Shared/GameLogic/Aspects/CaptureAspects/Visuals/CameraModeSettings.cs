/*
 * Pairs a match type with the camera settings that the camera aspect uses during matches of that
 * type.
 */
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{

	[Serializable]
	public class CameraModeSettings
	{
		[SerializeField]
		public string Name;

		[SerializeField]
		public Core.Matchmaking.MatchType MatchType;

		[SerializeField]
		public CameraSettings Settings;
	}
}
