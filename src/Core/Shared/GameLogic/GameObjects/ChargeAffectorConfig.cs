/*
 * Chooses a ModeOfMovement for a charge affector. CreateAffector builds a ChargeAffector from this
 * config and does not use its target argument.
 */
using System;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "ChargeAffectorConfig", menuName = "Configs/AffectorsConfigs/ChargeAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор включающий чарж")]
	public class ChargeAffectorConfig : AffectorConfig
	{
		/// <summary>
		/// The only setting this config adds to the shared AffectorConfig fields.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("ModeOfMovement", "Режим чаржа ")]
		public Core.GameLogic.Aspects.Movable.Helpers.ModeOfMovement ModeOfMovement;
		
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new ChargeAffector(this);
		}
	}
}
