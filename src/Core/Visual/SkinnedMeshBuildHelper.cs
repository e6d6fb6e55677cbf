/*
 * Merges the objects of a mesh prefab into an existing transform hierarchy so its skinned meshes
 * are driven by that hierarchy's bones. InjectObjectToHierarchy instantiates the prefab and moves
 * its objects under the target. It descends into nodes whose names match target children, so
 * existing bones are reused and only missing nodes are moved in. It then rebinds each skinned
 * renderer's bones to same-named transforms under the target and destroys the leftover instance,
 * returning the renderers it collected. Depth-first name searches for one or all matching
 * descendants are also provided.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Core.Visual {
	
	public static class SkinnedMeshBuildHelper {
		
		public static Renderer[] InjectObjectToHierarchy( GameObject meshPrefab, Transform target ) {
			
			GameObject injectObject =  null;
			
			// With a parent, the instance is created in the target parent's local space with no
			// rotation; otherwise it is placed at the target's world pose. Either way it is only a
			// temporary container.
			if( target.parent ) {
				injectObject =  Object.Instantiate( meshPrefab, target.parent, false);
				injectObject.transform.localRotation =  Quaternion.identity;
			}
			else {
				injectObject = Object.Instantiate( meshPrefab, target.position, target.rotation );
			}

			// Renderers are collected before anything moves, so the returned array also covers
			// renderers that end up under the target.
			var renderers = injectObject.GetComponentsInChildren<Renderer>(true);
			var skins = injectObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			
			// The hierarchy is merged before the skins, so bones moved in here are found by name
			// when the skins are rebound.
			InjectAllToHierarchy( injectObject.transform, target );
			
			if(skins != null) {
				foreach( var skin in skins ) {
					InjectSkinToHierarchy( skin, target );
				}	
			}
			
			// InjectAllToHierarchy moved the instance under the target; unparenting it first
			// removes it from the target right away, since Destroy only takes effect at the end of
			// the frame. Duplicate nodes left inside it are destroyed with it.
			injectObject.transform.SetParent(null);
			Object.Destroy(injectObject);

			return renderers;
		}
		
		private static void InjectSkinToHierarchy(SkinnedMeshRenderer skin, Transform target) {
			// The renderer is moved directly under the target so it survives even if its original
			// parent is a duplicate that gets destroyed.
			ChangeParent( skin.transform, target );
			
			var newBones =  new Transform[skin.bones.Length];
			var notExists = new HashSet<Transform>();

			for( int i = 0; i < skin.bones.Length; i++ ) {
				// Example: if the target has "Spine", the skin uses that one; if "Cape1" is
				// absent, the prefab's own bone is kept and recorded as missing.
				Transform r  = FindDescendentTransform( target, skin.bones[i].name );
				if( r != null ) {
					newBones[i] =  r;
				}
				else {
					notExists.Add(skin.bones[i]);
					newBones[i] = skin.bones[i];
				}
			}
			
			foreach( var tr in notExists ) {
				// A missing bone whose parent is also missing is skipped, because it moves
				// together with that parent.
				if(notExists.Contains(tr.parent)){
					continue;
				}
				
				// The missing bone is reattached under the target node that has its old parent's
				// name, or under the target itself when there is none.
				var parentTr = FindDescendentTransform( target, tr.parent.name );

				if( parentTr ) {
					tr.parent = parentTr.transform;
				}
				else {
					tr.parent = target;
				}
			}	
			
			skin.bones = newBones;

			// The root bone is also resolved by name and becomes null if the target has no
			// descendant with that name.
			Transform rootBone =  FindDescendentTransform( target, skin.rootBone.name );
			skin.rootBone = rootBone;
		}
		
		private static void InjectAllToHierarchy( Transform baseTransform, Transform target ) {
			ChangeParent( baseTransform, target );
			
			// Works on a snapshot of the children, because reparenting changes the live child list
			// during the loop.
			foreach( Transform forCopy in GetChildren( baseTransform ) ) {
				CascadeInjectHierarchy(forCopy, target);
			}
		}

		private static void CascadeInjectHierarchy( Transform forCopy, Transform target ) {
			if( forCopy.parent == null || target == null ) {
				return;
			}
			
			// On a name match, only the node's children are merged into the matching target child
			// and the node itself stays behind to be destroyed. Otherwise the whole subtree moves.
			// Example: prefab Hips/Cape into a target that has Hips moves Cape under the target's
			// Hips.
			foreach( Transform targetChild in target ) {
				if( targetChild.name == forCopy.name ) {
					foreach( Transform targetChildChild in GetChildren( forCopy ) ) {
						CascadeInjectHierarchy( targetChildChild, targetChild );	
					}
					return;
				}
			}
			
			ChangeParent( forCopy, target );
		}

		private static List<Transform> GetChildren( Transform parent ) {
			var children = new List<Transform>( parent.childCount );
			for( int i = 0; i < parent.childCount; i++ ) {
				children.Add( parent.GetChild(i) );
			}
			return children;
		}

		private static void ChangeParent( Transform who, Transform newParent ) {
			if( who == null || newParent == null ) {
				return;
			}
			
			// Setting Transform.parent keeps the world pose, so the local values are saved and
			// restored to keep the node's pose relative to its new parent.
			Vector3 lc = who.localPosition;
			Vector3 ls = who.localScale;
			Quaternion lr = who.localRotation;
			
			who.parent =  newParent;

			who.localPosition =  lc;
			who.localScale =  ls;
			who.localRotation = lr;
		}
		
		/// <summary>
		/// Depth-first: each child's name is checked, then its subtree, before the next sibling,
		/// and the first match is returned. The search transform itself is never matched. With
		/// useInactive false, inactive children are skipped along with their subtrees. Returns null
		/// when nothing matches.
		/// </summary>
		public static Transform FindDescendentTransform( this Transform searchTransform, string descendantName, bool useInactive = true ) {
			Transform result = null;
			
			int childCount = searchTransform.childCount;
			for( int i = 0; i < childCount; i++ ) {
				Transform child = searchTransform.GetChild(i);
				
				if(useInactive == false && !child.gameObject.activeSelf) {
					continue;
				}
				
				if(child.name != descendantName && child.childCount > 0) {
					
					Transform t = FindDescendentTransform( child, descendantName, useInactive );
					if(t == null) {
						continue;
					}
					else {
						result = t;
						break;
					}
				}

				else if(child.name != descendantName && child.childCount == 0) {
					continue;
				}
				else {
					result = child;
					break;
				}
			}
			
			return result;
		}

		public static HashSet<Transform> FindDescendentTransforms( Transform searchTransform, string descendantName,
			bool useInactive = true ) {
			var result = new HashSet<Transform>();
			FindDescendentTransformsImpl(searchTransform, descendantName, useInactive, result);
			return result;
		}

		/// <summary>
		/// Collects every match, including matches nested under other matches; the HashSet in the
		/// result removes duplicates.
		/// </summary>
		private static void FindDescendentTransformsImpl( Transform searchTransform, string descendantName,
			bool useInactive, HashSet<Transform> result ) {
			
			int childCount = searchTransform.childCount;
			for( int i = 0; i < childCount; i++ ) {
				Transform child = searchTransform.GetChild(i);
				
				if(useInactive == false && !child.gameObject.activeSelf) {
					continue;
				}

				if(child.name == descendantName) {
					result.Add(child);
				}

				if(child.childCount > 0) {
					FindDescendentTransformsImpl( child, descendantName, useInactive, result );
				}
			}
		}
	}
}
