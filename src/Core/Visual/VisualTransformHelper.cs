/*
 * Extension helpers that build a tree of IVisualTransform nodes over the Unity transform
 * hierarchy. BuildDictionary and ExpandDictionary map the names of descendant transforms down to,
 * but not into, nested visual nodes, which become child nodes instead. The AddChild overloads
 * attach a child node under a named entry of that map, ask child nodes in turn, or fall back to
 * the root. SetParent keeps the transform parent, the parent's CildTransforms list and its fader
 * elements in step. The FxTransformType overload falls back from a missing bone to a coarser node
 * and then to the root.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Behaviours;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Visual
{
	using Factories;
	using JetBrains.Annotations;
	using Shared.GameLogic.GameObjects;
	using Shared.Visual.Particles;
	using GameLogic;
	
	public static class VisualTransformHelper
	{
		/// <summary>
		/// Clears the map first so names from an earlier build do not linger; the ref parameter
		/// lets a null map be replaced with a new one.
		/// </summary>
		public static void BuildDictionary(this IVisualTransform visualTransform, 
			ref Dictionary<string, Transform> nodesDictionary)
		{
			if (nodesDictionary == null)
			{
				nodesDictionary = new Dictionary<string, Transform>();
			}
			nodesDictionary.Clear();
			
			ExpandDictionary(visualTransform, ref nodesDictionary);
		}

		public static void ExpandDictionary(this IVisualTransform visualTransform, 
			ref Dictionary<string, Transform> nodesDictionary)
		{
			if (nodesDictionary == null)
			{
				nodesDictionary = new Dictionary<string, Transform>();
			}
			
			// Entries are keyed by name, so when names repeat only the last transform visited
			// under that name is kept.
			nodesDictionary[visualTransform.transform.name] = visualTransform.transform;

			foreach (Transform tr in visualTransform.transform)
			{
				// A child that has its own IVisualTransform becomes a child node, if it is not one
				// already, instead of a map entry, and its subtree is not walked here.
				var innerTransform = tr.GetComponent<IVisualTransform>();
				if (innerTransform != null)
				{
					if (!visualTransform.CildTransforms.Contains(innerTransform))
					{
						// The local pose is saved and restored around AddChild, so the node keeps
						// its placement under its current parent.
						var localPos = innerTransform.transform.localPosition;
						var localRot = innerTransform.transform.localRotation;
						var localScale = innerTransform.transform.localScale;
						visualTransform.AddChild(innerTransform, innerTransform.transform.parent);
						innerTransform.transform.localPosition = localPos;
						innerTransform.transform.localRotation = localRot;
						innerTransform.transform.localScale = localScale;
					}
					continue;
				}
				
				nodesDictionary[tr.name] = tr;
				BuildDictionaryImpl(tr, ref nodesDictionary);
			}
		}

		/// <summary>
		/// Recursive walk that adds every descendant by name and stops at transforms carrying an
		/// IVisualTransform.
		/// </summary>
		static void BuildDictionaryImpl(Transform transform, ref Dictionary<string, Transform> nodesDictionary)
		{
			foreach (Transform tr in transform)
			{
				if (tr.GetComponent<IVisualTransform>() != null)
					continue;
				
				nodesDictionary[tr.name] = tr;
				BuildDictionaryImpl(tr, ref nodesDictionary);
			}
		}

		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, string nodeName,
			bool canAddTooRoot, ref Dictionary<string, Transform> nodesDictionary)
		{
			// With no node name the child can only go to the root, and only when canAddTooRoot
			// allows it.
			if (string.IsNullOrEmpty(nodeName))
			{
				if (canAddTooRoot)
				{
					child.Parent = startNode;
					return true;
				}
				return false;
			}
			if (nodesDictionary.ContainsKey(nodeName))
			{
				// A node name found in the map wins: the child node belongs to startNode, but its
				// transform sits on the named node with an identity local pose.
				child.Parent = startNode;
				child.transform.SetParent(nodesDictionary[nodeName]);
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;
				child.transform.localScale = Vector3.one;

				return true;
			}

			// Otherwise each child node is asked in turn with root fallback off, so the first one
			// holding the name takes the child; only after all decline may the root take it.
			foreach (var internalChild in startNode.CildTransforms)
			{
				if (internalChild.AddChild(child, nodeName, false))
					return true;
			}

			if (canAddTooRoot)
			{
				child.Parent = startNode;
				return true;
			}

			return false;
		}
		
		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, Transform targetTransform,
			ref Dictionary<string, Transform> nodesDictionary)
		{
			// Returns false only for a null target; otherwise the child belongs to startNode and
			// sits on targetTransform with an identity local pose.
			if (targetTransform == null)
			{
				return false;
			}

			child.Parent = startNode;
			child.transform.SetParent(targetTransform);

			child.transform.localPosition = Vector3.zero;
			child.transform.localRotation = Quaternion.identity;
			child.transform.localScale = Vector3.one;

			return true;
		}

		public static void SetParent(this IVisualTransform child, IVisualTransform parentNode, ref IVisualTransform currentParent)
		{
			// Passing the current parent does nothing. Otherwise the child is first detached from
			// the old parent's transform, child list and fader, so with a null parentNode it ends
			// up unparented at the scene root. The ref parameter updates the caller's stored
			// parent.
			if (parentNode == currentParent)
			{
				return;
			}
			
			if (currentParent != null)
			{
				child.transform.SetParent(null);
				currentParent.CildTransforms.Remove(child);
				currentParent.Fader.RemoveFaderElement(child.Fader);
				currentParent = null;
			}

			if (parentNode != null)
			{
				child.transform.SetParent(parentNode.transform);
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;
				child.transform.localScale = Vector3.one;
				parentNode.CildTransforms.Add(child);
				currentParent = parentNode;
				parentNode.Fader.AddFaderElement(child.Fader);
			}
		}
		
		/// <summary>
		/// Attaches the child under the root of startNode; with addToLocal the child is placed at
		/// the root's origin with no rotation.
		/// </summary>
		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, bool addToLocal)
		{
			if (!startNode.AddChild(child, null, true))
				return false;

			if (addToLocal)
			{
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;
			}

			return true;
		}

		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, 
			[NotNull] ParticleConfig particleConfig)
		{
			// Uses the transform type from the particle config's options.
			return startNode.AddChild(child, particleConfig.GetParticleOptions().TransformType);
		}

		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, 
			FxTransformType nodeType)
		{
			if (nodeType == FxTransformType.Root)
			{
				return startNode.AddChild(child, null, true);
			}

			if (startNode.AddChild(child, nodeType.GetNodeName(), false))
			{
				return true;
			}
			// No node with that name was found. Bone targets retry a coarser node: BodyBone tries
			// Body, and HeadBone and OverHead try Head. The other known types go straight to the
			// root, and an unknown value logs an error first. For example, HeadBone with no head
			// bone retries Head, and if Head is also missing the child lands on the root.
			switch (nodeType)
			{
				case FxTransformType.BodyBone:
					return startNode.AddChild(child, FxTransformType.Body);
				case FxTransformType.HeadBone:
					return startNode.AddChild(child, FxTransformType.Head);
				case FxTransformType.OverHead:
					return startNode.AddChild(child, FxTransformType.Head);

				case FxTransformType.Body:
				case FxTransformType.Head:
				case FxTransformType.Gun:
				case FxTransformType.LeftHandBone:
				case FxTransformType.RightHandBone:
					break;
				default:
					Debug.LogError("Unnown FxTransformType type! " + nodeType);
					break;
			}

			return startNode.AddChild(child, null, true);
		}

		/// <summary>
		/// Automaticaly build hierachy from visual behavior with IVisualTransform interface 
		/// Bad perofomance!!! Do not use it if you can
		/// </summary>
		/// <param name="startNode">root of hierachy</param>
		/// <param name="safely">check vizualTransform is already has parent object</param>
		public static void AutoBuildVisualTransformsHierarchy(this IVisualTransform startNode, bool safely = true)
		{
			// The search includes inactive objects and also returns startNode's own component,
			// which the loop skips.
			var transforms = startNode.transform.GetComponentsInChildren<IVisualTransform>(true);

			if (transforms == null || transforms.Length <= 0)
				return;

			foreach (var transform in transforms)
			{
				if(transform == startNode)
					continue;

				// With safely set, nodes that already have a parent node are left alone; without
				// it they are attached again.
				if (safely && transform.Parent != null)
					continue;
				
				var localPos = transform.transform.localPosition;
				var localRot = transform.transform.localRotation;
				var localScale = transform.transform.localScale;
				// The nearest IVisualTransform at or above the transform's Unity parent owns the
				// node, falling back to startNode; the pose is kept the same way as in
				// ExpandDictionary.
				var aboutParentTrans = transform.transform.parent.GetComponentInParent<IVisualTransform>();
				if (aboutParentTrans != null)
				{
					aboutParentTrans.AddChild(transform, transform.transform.parent);
				}
				else
				{
					startNode.AddChild(transform, transform.transform.parent);
				}
				transform.transform.localPosition = localPos;
				transform.transform.localRotation = localRot;
				transform.transform.localScale = localScale;
			}
		}
	}
}
