/*
 * Turns an object's visual into a corpse. It detaches the visual from the owner's visual aspect
 * and spawns the corpse prefab at the owner's position and rotation. It then hands the detached
 * visual, these options and the owner to the corpse. Creation stops quietly when there is no
 * prefab, no visual aspect or no detached visual.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Animations;
using Core.Visual.Corpses;
using UnityEngine;

namespace Core.Shared.Visual
{
	[Serializable]
	public struct CorpseOptions
	{
		[SerializeField]
		public CorpseObject CorpsePrefab;

		[SerializeField]
		public SimpleAnimationsSet[] AnimationSets;

		[SerializeField]
		public float MoveDownSpeed;

		[SerializeField]
		public float MoveDownTime;

		public UnitVisualAspectConfig UnitVisualAspectConfig { get; private set; }

		public void Create(IGameObject owner)
		{
			if (CorpsePrefab == null)
			{
				return;
			}
			IVisualAspect activeAspect = owner?.GetActiveAspect<IVisualAspect>();
			if (activeAspect == null)
			{
				return;
			}
			IVisualTransform visualTransform = activeAspect.DetachVisual();
			if (visualTransform == null)
			{
				return;
			}
			Vector3 position = owner.Position;
			// Rotation falls back from the visual root, to the owner's transform, to identity.
			Quaternion rotation = owner.VisualRootTransform?.transform?.rotation ?? ((IHasTransform)owner).transform?.rotation ?? Quaternion.identity;
			IVisualObject visualObject = global::Core.Client.Game.GameObjectFactory.CreateObject(position, rotation, CorpsePrefab.gameObject);
			if (visualObject is CorpseObject corpseObject)
			{
				// Copies the hue shift so the corpse keeps the unit's tint.
				corpseObject.Fader.HueShift = visualTransform.Fader.HueShift;
				corpseObject.Initialize(visualTransform, this, owner);
				return;
			}
			// A wrong object type is logged and returned to the cache, along with any skinned
			// animator on the detached visual.
			Debug.LogErrorVisuals($"{visualObject} is not CorpseObject!");
			global::Core.Client.Game.GameObjectFactory.SendToCache(visualObject);
			SkinnedMeshUnitAnimator componentInChildren = visualTransform.transform.GetComponentInChildren<SkinnedMeshUnitAnimator>();
			if (componentInChildren != null)
			{
				componentInChildren.SendToCache();
			}
		}
	}
}
