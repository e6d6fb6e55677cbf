/*
 * Abstract UnionConfig that implements IVisualPartConfig. Subclasses supply the show, hide and
 * render-hide arrays and decide how AddParts fills a SkinnedMeshesSet.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.Serialization;
using JetBrains.Annotations;
using Core.Visual;

namespace Core.GameLogic.Aspects.Configs.Visual
{
	public abstract class VisualPartBaseConfig : UnionConfig, IVisualPartConfig
	{

		public abstract GameObject[] PartsForShow { get; }
		public abstract GameObject[] PartsForHide { get; }

		public abstract string[] RenderPartsForHide { get; }

		public abstract void AddParts(SkinnedMeshesSet toSet);
	}
}
