using System;
using Core.Factories;
using Core.GameLogic;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Visual;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Core.Shared.Visual.Particles
{
	[Serializable]
	[SerializeConfigInfo("Конфиг партиклов, редактируется на клиенте.")]
	[CreateAssetMenu(fileName = "ParticleConfig", menuName = "Configs/Visual/BaseParticleConfig")]
	public class ParticleConfig : UnionConfig, IHasInstanceID
	{
		[SerializeField]
		[UsedImplicitly]
		private ParticleOptions defaultParticle;

		public ParticleOptions GetParticleOptions()
		{
			return defaultParticle;
		}

		/// <summary>
		/// rawObjectAction is accepted but never invoked in either overload.
		/// </summary>
		public IParticleObject SimpleCreateParticleObject(Vector3 position, Quaternion rotation, short userId = -1, Action<IParticleObject> rawObjectAction = null)
		{
			return global::Core.Client.Game.ParticlesFactory.CreateObject(position, rotation, ParticleFabricCreationType.Default, this, userId);
		}

		public IParticleObject SimpleCreateParticleObject(IVisualTransform parent, short userId = -1, Action<IParticleObject> rawObjectAction = null)
		{
			// A null parent logs an error and returns null, and no particle is created.
			if (parent == null)
			{
				Debug.LogError("You try create new particle when parent = null");
				return null;
			}
			IParticleObject particleObject = global::Core.Client.Game.ParticlesFactory.CreateObject(parent.transform.position, parent.transform.rotation, ParticleFabricCreationType.Default, this, userId);
			// Attaches the particle under the parent so it follows that transform.
			VisualTransformHelper.AddChild(parent, (IVisualTransform)particleObject, this);
			return particleObject;
		}

		int IHasInstanceID.GetInstanceID()
		{
			return GetInstanceID();
		}
	}
}
