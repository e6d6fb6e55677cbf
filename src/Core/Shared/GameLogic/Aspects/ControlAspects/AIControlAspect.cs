/*
 * AI control aspect that NetworkAspectProcessor registers for Unit and UserObject game objects.
 * Every overridden BaseControlAspect hook has an empty body, as does CastSkill. Release and
 * network serialization hand off entirely to the base class.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine.AI;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using AIControlAspectConfig = Core.Shared.GameLogic.Aspects.Configs.AIConfigs.AIControlAspectConfig;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
	[NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject)]
	public class AIControlAspect : BaseControlAspect
	{
		/// <summary>
		/// Fetched through GetConfig on every access; no copy is kept in a field.
		/// </summary>
		private AIControlAspectConfig Config
		{
			get { return GetConfig<AIControlAspectConfig>(); }
		}

		#region Public methods
		public override void AllAspectsStarted()
		{
		}
		#endregion

		#region From BaseControlAspect
		protected override void SubscribeEvents()
		{
		}

		protected override void UnsubscribeEvents()
		{
		}

		public override void ResubmitMovementDirection()
		{
		}

		public override void Release()
		{
			base.Release();
		}
		#endregion

		#region UNET

		public void CastSkill(SkillConfig skillConfig, Dictionary<string, object> data, bool castSkillImmediately)
		{
		}

		private void UNetVersion()
		{
		}

		#endregion

		#region NET serialization

		/// <summary>
		/// Returns the base class's changed flag as it is and writes no extra data, so
		/// OnDeserialize must also read nothing beyond the base state to keep the stream aligned.
		/// </summary>
		public override bool OnSerialize(NetworkWriter writer, bool forceAll)
		{
			bool isChanged = base.OnSerialize(writer, forceAll);

			// never changed

			return isChanged;
		}

		/// <summary>
		/// Reads only base state, matching what OnSerialize writes.
		/// </summary>
		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
			base.OnDeserialize(reader, initialState);
		}

		#endregion
	}
}
