/*
 * Builds a character from a body prefab plus extra part prefabs and controls which parts and
 * render sub-parts are shown. The constructor instantiates the body, adds an animator, gives the
 * body renderers to a fog-of-war fader and merges each extra skinned part into the body hierarchy.
 * Skinned parts are stored by prefab with their renderers, and solid parts by prefab with the
 * object spawned on a named bone. Adding or removing a part config updates a container. Each
 * tracked part's active state is then set from the container, and hidden render-part ids are
 * pushed to every IRendererParts under the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.Configs.Visual;

using UnityEngine;
using Core.Visual.Animations;

using Debug = Core.Debug;

namespace Core.Visual {
	public class SkinnedMeshesSet : IVisualPartReceiver {

		public FogOfWarFader Fader { get; } = new FogOfWarFader();

		public SkinnedMeshesSet( SkinnedMeshesSetPrefab setPrefab, Transform parent ) {
			SetPrefab = setPrefab;

			partsContainer = new VisualPartContaier(setPrefab);
			
			// Without a body prefab the constructor stops here, leaving Body and
			// SkinnedMeshUnitAnimator null.
			if( SetPrefab.BodyPrefab == null ) {
				Debug.LogError("Missed BodyPrefab!");
				return;
			}

			if( parent != null ) {
				Body = UnityEngine.Object.Instantiate(SetPrefab.BodyPrefab, parent, false);
			}
			else {
				Body = UnityEngine.Object.Instantiate(SetPrefab.BodyPrefab);
			}

			SkinnedMeshUnitAnimator = Body.AddComponent<SkinnedMeshUnitAnimator>();

			Renderer[] renderers = Body.GetComponentsInChildren<Renderer>(true);
			// The body is stored under its own prefab, so the container's visibility rule applies
			// to it as well.
			skinnedParts.Add( SetPrefab.BodyPrefab, renderers );

			// The fader starts with the body renderers; renderers of injected parts are added to
			// it later through SetAdditionalRenderers.
			Fader.Initialize(transform, renderers);
			
			foreach( var part in SetPrefab.OtherPartPrefabs ) {
				InjectSkinnedPart(part);
			}

			// The animator is initialized only after every extra part is merged into the
			// hierarchy.
			SkinnedMeshUnitAnimator.Initialize(this);
		}

		readonly VisualPartContaier partsContainer;
		
		/// <summary>
		/// Keys are prefabs rather than instances, so adding the same prefab again only makes the
		/// existing copy visible.
		/// </summary>
		readonly Dictionary<GameObject, Renderer[]> skinnedParts = new Dictionary<GameObject, Renderer[]>();
		readonly Dictionary<GameObject, GameObject> solidParts = new Dictionary<GameObject, GameObject>();
		
		/// <summary>
		/// Ids hidden directly through SetRenderPartVisibility, kept apart from the container's
		/// HidedRenderParts; both are reapplied in ForceUpdateHidedRenderParts.
		/// </summary>
		readonly HashSet<string> hidedRenderPartIds = new HashSet<string>();

		#region IVisualObject

		public SkinnedMeshesSetPrefab SetPrefab { get; }
		public GameObject gameObject => Body;
		public Transform transform => Body?.transform;
		public GameObject Body { get; }

		public SkinnedMeshUnitAnimator SkinnedMeshUnitAnimator { get; }

		#endregion

		/// <summary>
		/// Render parts are unhidden first, then the container is cleared and part visibility is
		/// recomputed from it.
		/// </summary>
		public void Release() {
			ReleaseRenderParts();

			partsContainer.Release();
			UpdatePartsVisibility();
		}

		/// <summary>
		/// The config is first given this receiver, then registered in the container; visibility is
		/// recomputed last, so the new state reaches every tracked part.
		/// </summary>
		public virtual void AddVisualPart(IVisualPartConfig partConfig) {
			partConfig.AddParts(this);
			
			partsContainer.AddVisualPart(partConfig);
			UpdatePartsVisibility();
		}

		public virtual void RemoveVisualPart(IVisualPartConfig partConfig) {
			partsContainer.RemoveVisualPart(partConfig);
			UpdatePartsVisibility();
		}

		private void UpdatePartsVisibility() {
			foreach( var partPrefab in skinnedParts.Keys ) {
				var visible = partsContainer.IsVisible(partPrefab);
				SetSkinedPartVisibility(partPrefab, visible);
			}

			foreach( var partPrefab in solidParts.Keys ) {
				var visible = partsContainer.IsVisible(partPrefab);
				SetSolidPartVisibility(partPrefab, visible);
			}
			ForceUpdateHidedRenderParts();
		}

		public void SetRenderPartVisibility(string partId, bool hide) {
			// Only real changes are pushed: hiding an id already hidden, or showing one not
			// hidden, returns without touching any renderer.
			if (hide) {
				if (hidedRenderPartIds.Contains(partId)) {
					return;
				}

				hidedRenderPartIds.Add(partId);
			}
			else {
				if (!hidedRenderPartIds.Contains(partId)) {
					return;
				}

				hidedRenderPartIds.Remove(partId);
			}

			// The true argument includes inactive objects, so parts that are currently hidden
			// still receive the change.
			var rendererParts = Body.GetComponentsInChildren<IRendererParts>(true);
			if (rendererParts == null || rendererParts.Length <= 0) {
				return;
			}

			foreach (var part in rendererParts) {
				part.SetRenderPartVisibility(partId, hide);
			}
		}

		private void ForceUpdateHidedRenderParts() {

			// Nothing is reapplied when both id sets are empty; this method only hides ids and
			// never shows one.
			if (hidedRenderPartIds.Count <= 0 && partsContainer.HidedRenderParts.Count <= 0) {
				return;
			}
			
			// Applied after the part visibility pass in UpdatePartsVisibility, so newly shown
			// parts also get the hidden ids.
			var rendererParts = Body.GetComponentsInChildren<IRendererParts>(true);
			if (rendererParts == null || rendererParts.Length <= 0) {
				return;
			}
			foreach (var id in hidedRenderPartIds) {
				foreach (var part in rendererParts) {
					part.SetRenderPartVisibility(id, true);
				}
			}
			foreach (var id in partsContainer.HidedRenderParts) {
				foreach (var part in rendererParts) {
					part.SetRenderPartVisibility(id, true);
				}
			}
		}

		private void ReleaseRenderParts() {
			hidedRenderPartIds.Clear();

			// Each IRendererParts unhides all its parts; the local id set was cleared above.
			var rendererParts = Body.GetComponentsInChildren<IRendererParts>(true);
			if (rendererParts == null || rendererParts.Length <= 0) {
				return;
			}
			foreach (var part in rendererParts) {
				part.Release();
			}
		}

		/// <summary>
		/// A null prefab returns false. A repeated prefab is only shown again and returns true. A
		/// new one is merged into the body hierarchy and its renderers are added to the fader and
		/// recorded.
		/// </summary>
		public bool InjectSkinnedPart( GameObject partPrefab ) {

			if(ValidatePrefab(partPrefab) == false) {
				return false;
			}

			if( skinnedParts.ContainsKey( partPrefab ) ) {
				Debug.LogVisuals( "This skined Part already added!" + partPrefab.name);
				SetSkinedPartVisibility(partPrefab, true);
				return true;
			}

			var  renderers = SkinnedMeshBuildHelper.InjectObjectToHierarchy( partPrefab, Body.transform );
			Fader.SetAdditionalRenderers(renderers);
			
			skinnedParts.Add( partPrefab, renderers );

			return true;
		}

		/// <summary>
		/// Finds the first descendant of the body with rootName, spawns the prefab at that bone's
		/// pose through the factory and attaches it to the animator under the bone. A missing bone
		/// returns false before anything is spawned.
		/// </summary>
		public bool AddSolidPart( GameObject partPrefab, string rootName ) {
			
			if(ValidatePrefab(partPrefab) == false) {
				return false;
			}
			
			if( solidParts.ContainsKey( partPrefab ) ) {
				Debug.LogVisuals( "This solid Part already added!" + partPrefab.name);
				SetSolidPartVisibility(partPrefab, true);
				return true;
			}
			
			Transform bone  = SkinnedMeshBuildHelper.FindDescendentTransform( Body.transform, rootName );

			if( bone == null ) {
				Debug.LogErrorVisuals( "Can't find root transform? with name: " + rootName );
				return false;
			}	

			IVisualObject solidPart = Client.Game.GameObjectFactory.CreateObject( bone.position, bone.rotation, partPrefab );
			
			SkinnedMeshUnitAnimator.AddChild( solidPart, bone );
			
			solidParts.Add( partPrefab, solidPart.gameObject );
			
			return true;
		}

		
		/// <summary>
		/// Switches the GameObject of each renderer recorded for the prefab; for the body entry
		/// this covers every body renderer.
		/// </summary>
		private void SetSkinedPartVisibility( GameObject partPrefab, bool isVisible ) {

			if( !skinnedParts.ContainsKey( partPrefab ) ) {
				return;
			}
			
			var delete = skinnedParts[partPrefab];
			
			if( delete == null ) {
				return;
			}

			foreach( Renderer g in delete ) {
				// Renderers destroyed since they were recorded compare equal to null in Unity and
				// are skipped.
				if( g != null ) {
					g.gameObject.SetActive( isVisible );	
				}
			}
		}
		
		private void SetSolidPartVisibility( GameObject partPrefab, bool isVisible ) {
			if( !solidParts.ContainsKey( partPrefab ) ) {
				return;
			}
			
			var delete = solidParts[partPrefab];
			
			if( delete == null ) {
				return;
			}
			
			delete.SetActive( isVisible );
		}

		/// <summary>
		/// Only null is rejected; it logs an error so callers can return false.
		/// </summary>
		private bool ValidatePrefab(GameObject partPrefab) {
			if( partPrefab == null ) {
				Debug.LogErrorVisuals("Missed Body Part!");
				return false;
			}

			return true;
		}

		public void InjectOtherSet( SkinnedMeshesSetPrefab otherSet ) {
		}
		
	}
}
