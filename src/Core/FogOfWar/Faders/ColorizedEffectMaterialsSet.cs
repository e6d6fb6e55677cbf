/*
 * Builds a MaterialsSet whose non-hidden materials are switched to effect shaders: flowing-effect
 * or transparent colour-picker variants. The InitMaterials override records which of them expose
 * _Transparent and which expose _FlowSpeed. Alpha writes into the first group, while ColorizeFade
 * and the effect config from SwitchCacheToColorized write into the second.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Shared.Visual.Particles;
using Core.Visual.Particles;
using UnityEngine;


namespace Core.FogOfWar.Faders
{
	/// <summary>
	/// Набор материалов, способных переливаться
	/// </summary>
	public class ColorizedEffectMaterialsSet : MaterialsSet
	{
		private EffectOptionConfig EffectOption = null;
		private float alpha;

		/// <summary>
		/// Field initializers run before the base constructor, so these lists already exist if
		/// InitMaterials is reached from it.
		/// </summary>
		private List<Material> MaterialsWithTransparentAlpha = new List<Material>();
		private List<Material> MaterialsWithColorize = new List<Material>();

		private float colorizeFade = 0;

		public ColorizedEffectMaterialsSet(Material[] basicMaterials, int[] hidedIndexes) : base(basicMaterials, hidedIndexes)
		{
		}

		public float Alpha
		{
			get { return alpha; }
			set
			{
				alpha = value;

				// Only materials that have _Transparent are touched; the rest keep their alpha.
				foreach (var material in MaterialsWithTransparentAlpha)
				{
					material.SetFloat("_Transparent", alpha);
				}
			}
		}

		public float ColorizeFade
		{
			get { return colorizeFade; }
			set
			{
				colorizeFade = value;
				foreach (var material in MaterialsWithColorize)
				{
					material.SetFloat("_EffectAlpha", colorizeFade);
				}
			}
		}

		public void SwitchCacheToColorized(EffectOptionConfig effectOption)
		{
			EffectOption = effectOption;
			UpdateOptions();
		}

		protected override void InitMaterials(Material[] basicMaterials, int[] hidedIndexes)
		{
			base.InitMaterials(basicMaterials, hidedIndexes);

			Shader effectShader = Shader.Find("Custom/VertexFlowingColoredEffect");
			Shader transparentEffectsShader = Shader.Find("Custom/HSB_HSV_Colorpicker_Transparent");

			// Runs over the base's Materials array once base.InitMaterials has filled it; indexes
			// listed in hidedIndexes keep their shader.
			for (int i = 0; i < Materials.Length; i++)
			{
				//Если указан индекс скрываемого рендерера и текущий рендер имеет указанный индекс - скипаем
				if (hidedIndexes != null && hidedIndexes.Contains(i)) 
					continue;


				var mat = Materials[i];

				// Materials accepted by the inherited IsChangeToTransparent get the flowing effect
				// shader, while plain HSB_HSV_Colorpicker ones get its transparent variant.
				if (IsChangeToTransparent(mat.shader.name))
				{//Меняем найденные шейдеры
					mat.shader = effectShader;
					SplitMaterial(mat); //Разделяем найденный материал на 2 потока
				}
				else  if (mat.shader.name.Equals("Custom/HSB_HSV_Colorpicker"))
				{
					mat.shader = transparentEffectsShader;
					SplitMaterial(mat);
				}
			}
		}
		/// <summary>
		/// A material is checked after its shader swap and can land in both lists.
		/// </summary>
		private void SplitMaterial(Material mat)
		{
			if (mat.HasProperty("_Transparent"))
				MaterialsWithTransparentAlpha.Add(mat);

			if (mat.HasProperty("_FlowSpeed"))
				MaterialsWithColorize.Add(mat);
		}


		private void UpdateOptions()
		{
			// A null option leaves the materials as they are.
			if (EffectOption == null)
				return;

			foreach (var materialFor in MaterialsWithColorize)
			{
				materialFor.SetColor("_EffectColor", EffectOption.EffectColor);
				materialFor.SetTexture("_EffectTex", EffectOption.EffectMap);
				materialFor.SetFloat("_FlowSpeed", EffectOption.EffectSpeed.x);
				materialFor.SetFloat("_FlowSpeedY", EffectOption.EffectSpeed.y);
				materialFor.SetFloat("_MaskTransparent", EffectOption.MaskTransparent);
			}

			// Self-assignment re-applies _EffectAlpha to every colorize material after the effect
			// parameters change.
			ColorizeFade = ColorizeFade;
		}
	}
}
