/*
 * Unit animator for a pooled, skinned-mesh unit. It forwards visual-part changes and part
 * visibility to its SkinnedMeshesSet, and after each change or Initialize it rebuilds
 * nodesDictionary so children can be attached by node name. The cache methods switch the
 * GameObject on when taken from the pool, release meshes and switch it off when returned, and
 * SendToCache hands it back to the factory. Initialize supplies the mesh set; until then part and
 * visibility calls only rebuild or return.
 */
using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Visual.Animations
{
	public class SkinnedMeshUnitAnimator : UnitBasicAnimator, IUseCache, IVisualTransform, IVisualPartReceiver
	{
		private IVisualTransform parent;
		
		protected SkinnedMeshesSet SkinnedMeshesSet;
		
		/// <summary>
		/// Node name to Transform lookup; VisualTransformHelper rebuilds it by reference and
		/// AddChild resolves nodeName through it.
		/// </summary>
		private Dictionary<string, Transform> nodesDictionary = new Dictionary<string, Transform>();
		
		public HashSet<IVisualTransform> CildTransforms { get; } = new HashSet<IVisualTransform>();
		
		public CacheObjectReceiveType CacheObjectReceiveType => CacheObjectReceiveType.DisableInCache;
		
		/// <summary>
		/// Needs Initialize to have set SkinnedMeshesSet; there is no null check here.
		/// </summary>
		public IFaderElement Fader => SkinnedMeshesSet.Fader;

		public IVisualTransform Parent
		{
			get => parent;
			// VisualTransformHelper updates the parent field through the ref argument.
			set => VisualTransformHelper.SetParent(this, value, ref parent);
		}

		public virtual void AddVisualPart(IVisualPartConfig partConfig)
		{
			if (SkinnedMeshesSet != null)
				SkinnedMeshesSet.AddVisualPart(partConfig);
			// Rebuilt even without a mesh set so node lookup matches the current hierarchy.
			VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
		}

		public virtual void RemoveVisualPart(IVisualPartConfig partConfig)
		{
			if (SkinnedMeshesSet != null)
				SkinnedMeshesSet.RemoveVisualPart(partConfig);
			VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
		}

		public void Release()
		{
			if (SkinnedMeshesSet == null)
				return;
			SkinnedMeshesSet.Release();
		}

		public void SetRenderPartVisibility(string partId, bool hide)
		{
			if (SkinnedMeshesSet == null)
				return;
			SkinnedMeshesSet.SetRenderPartVisibility(partId, hide);
		}

		public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true)
		{
			return VisualTransformHelper.AddChild(this, child, nodeName, canAddTooRoot, ref nodesDictionary);
		}

		public bool AddChild(IVisualTransform child, Transform targetTransform)
		{
			return VisualTransformHelper.AddChild(this, child, targetTransform, ref nodesDictionary);
		}


		public void InitializeCache()
		{
			gameObject.SetActive(true);
		}

		public void ReleaseCache()
		{
			// Meshes are released before the object is deactivated.
			Release();
			gameObject.SetActive(false);
		}

		public void Initialize(SkinnedMeshesSet skinnedMeshesSet)
		{
			SkinnedMeshesSet = skinnedMeshesSet;
			VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
		}

		public void SendToCache()
		{
			Client.Game.SkinnedMeshUnitFactory.SendToCache(this);
		}
	}
}
