/*
 * Works out which visual part objects of a skinned body should be shown, from a fixed set of base
 * parts plus a list of part configs. Each add, remove or release rebuilds every result from
 * scratch in UpdateParts. A part that any config hides is disabled. Base parts and parts a config
 * shows are enabled unless disabled. The configs' render part names to hide are collected into
 * HidedRenderParts. IsVisible reads only the last rebuild, so it reflects the configs as they
 * stood at the most recent change.
 */
using Core.Visual;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.Visual
{
	public class VisualPartContaier
	{

		/// <summary>
		/// Holds the body prefab plus any extra prefabs of the set; it is filled only in the
		/// constructor.
		/// </summary>
		private readonly HashSet<GameObject> baseParts = new HashSet<GameObject>();
		private readonly List<IVisualPartConfig> configs = new List<IVisualPartConfig>();

		private HashSet<GameObject> enabledParts = new HashSet<GameObject>();
		private HashSet<GameObject> disabledParts = new HashSet<GameObject>();

		private HashSet<string> hidedRenderParts = new HashSet<string>();

		public VisualPartContaier(SkinnedMeshesSetPrefab baseSet)
		{
			baseParts.Add(baseSet.BodyPrefab);
			if (baseSet.OtherPartPrefabs != null && baseSet.OtherPartPrefabs.Length > 0)
			{
				foreach (var gameObject in baseSet.OtherPartPrefabs)
				{
					baseParts.Add(gameObject);
				}
			}
		}

		public HashSet<string> HidedRenderParts 
		{
			get { return hidedRenderParts; }
		}

		public bool IsVisible(GameObject part)
		{
			return enabledParts.Contains(part);
		}

		public void AddVisualPart(IVisualPartConfig config)
		{
			this.configs.Add(config);
			UpdateParts();
		}

		public void RemoveVisualPart(IVisualPartConfig config)
		{
			this.configs.Remove(config);
			UpdateParts();
		}

		public void Release()
		{
			configs.Clear();
			UpdateParts();
		}

		private void UpdateParts()
		{
			disabledParts.Clear();
			enabledParts.Clear();
			hidedRenderParts.Clear();

			foreach (var config in configs)
			{
				foreach (var hidePart in config.PartsForHide)
				{
					disabledParts.Add(hidePart);
				}

				foreach (var hidedRenderPart in config.RenderPartsForHide)
				{
					hidedRenderParts.Add(hidedRenderPart);
				}
			}

			// Hiding wins over showing: a part listed in any config's PartsForHide stays off even
			// when a base set or another config would show it.
			foreach (var basePart in baseParts)
			{
				if (!disabledParts.Contains(basePart))
				{
					enabledParts.Add(basePart);
				}
			}

			foreach (var config in configs)
			{
				foreach (var part in config.PartsForShow)
				{
					if (!disabledParts.Contains(part))
					{
						enabledParts.Add(part);
					}
				}
			}
		}
	}
}
