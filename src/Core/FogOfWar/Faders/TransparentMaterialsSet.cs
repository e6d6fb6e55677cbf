/*
 * Extends MaterialsSet so the copied materials can be faded. Non-hidden materials on listed
 * shaders are moved to transparent variants and sorted by which alpha property they expose, and
 * the Alpha setter writes its value into each of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public class TransparentMaterialsSet : MaterialsSet
	{
		private float alpha;
		/// <summary>
		/// InitMaterials fills these lists from the base constructor; C# runs field initializers
		/// before that call, so the lists already exist.
		/// </summary>
		private List<Material> MaterialsWithColorAlpha = new List<Material>();
		private List<Material> MaterialsWithTransparentAlpha = new List<Material>();

		public TransparentMaterialsSet(Material[] basicMaterials, int[] hidedIndexes) : base(basicMaterials, hidedIndexes)
		{
		}

		public float Alpha
		{
			get { return alpha; }
			set
			{
				alpha = value;
				foreach (var mat in MaterialsWithColorAlpha)
				{
					Color color = mat.color;
					color.a = alpha;
					mat.color = color;
				}
				foreach (var mat in MaterialsWithTransparentAlpha)
				{
					mat.SetFloat("_Transparent", alpha);
				}
			}
		}

		protected override void InitMaterials(Material[] basicMaterials, int[] hidedIndexes)
		{
			base.InitMaterials(basicMaterials, hidedIndexes);
			var transparent = Shader.Find("Custom/TransparentColored");
			var colorpickerTransparent = Shader.Find("Custom/HSB_HSV_Colorpicker_Transparent");
			for (int i = 0; i < Materials.Length; i++)
			{
				if (hidedIndexes != null && hidedIndexes.Contains(i)) continue;

				var mat = Materials[i];
				// Materials on any other shader keep their shader and are not faded.
				if (IsChangeToTransparent(mat.shader.name))
				{
					mat.shader = transparent;
					SplitMaterial(mat);
				}
				else if (mat.shader.name.Equals("Custom/HSB_HSV_Colorpicker"))
				{
					mat.shader = colorpickerTransparent;
					SplitMaterial(mat);
				}
			}
		}

		private void SplitMaterial(Material mat)
		{
			if (mat.HasProperty("_Color"))
			{
				MaterialsWithColorAlpha.Add(mat);
			}
			// A material can land in both lists.
			if (mat.HasProperty("_Transparent"))
			{
				MaterialsWithTransparentAlpha.Add(mat);
			}
		}
	}
}
