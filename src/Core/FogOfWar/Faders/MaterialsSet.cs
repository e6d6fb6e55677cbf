/*
 * Holds the material array built from basicMaterials by CloneMaterials, blanks out chosen slots
 * with a transparent shader, and pushes hue shifts into every material through ColorShift.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public partial class MaterialsSet
	{
		private Vector3 hueShift;

		/// <summary>
		/// IsChangeToTransparent matches these names exactly and case-sensitively.
		/// </summary>
		protected readonly List<string> AvailableToChangeShaderNames =
			new System.Collections.Generic.List<string>
			{
				"Mobile/Diffuse",
				"Mobile/Particles/Alpha Blended",
				"Mobile/Mesh/Blend+Lighting",
				"Mobile/Unlit (Supports Lightmap)"
			};

		public MaterialsSet(Material[] basicMaterials, int[] hidedIndexes)
		{
			InitMaterials(basicMaterials, hidedIndexes);
		}

		public Material[] Materials { get; protected set; }

		public virtual Vector3 HueShift
		{
			get { return hueShift; }
			set
			{
				hueShift = value;
				// The value is stored even when there are no materials yet.
				if (Materials == null || Materials.Length <= 0) return;
				foreach (var mat in Materials)
				{
					ColorShift.ChangeMaterial(mat, hueShift.x, hueShift.y, hueShift.z);
				}
			}
		}

		protected virtual void InitMaterials(Material[] basicMaterials, int[] hidedIndexes)
		{
			// Derived sets override this method, and it runs from the constructor.
			Materials = basicMaterials.CloneMaterials();
			HideIndexes(Materials, hidedIndexes);
		}

		protected bool IsChangeToTransparent(string shaderName)
		{
			return AvailableToChangeShaderNames.Any(name => name == shaderName);
		}

		protected void HideIndexes(Material[] basicMaterials, int[] hidedIndexes)
		{
			if (hidedIndexes == null || hidedIndexes.Length <= 0) return;
			var transparent = Shader.Find("Custom/TransparentColored");
			foreach (var index in hidedIndexes)
			{
				// Out-of-range indexes are skipped; hidden slots get a zero-alpha black color.
				if (index >= basicMaterials.Length) continue;
				basicMaterials[index].shader = transparent;
				basicMaterials[index].color = new Color(0f, 0f, 0f, 0f);
			}
		}
	}
}
