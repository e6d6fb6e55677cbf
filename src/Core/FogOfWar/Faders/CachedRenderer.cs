using System;
using System.Collections.Generic;
using Core.Shared.Visual.Particles;
using Core.Visual;
using UnityEngine;


namespace Core.FogOfWar.Faders
{
	/// <summary>
	/// Хранитель информации о материалах рендерера, который включен в монитоинг потенциальных объектов
	/// </summary>
	public partial class CachedRenderer
	{
		private Vector3 currentHueShift;

		/// <summary>
		/// Renderers using these shaders have their saved copies switched to the unlit shader, so
		/// the default state is opaque.
		/// </summary>
		protected readonly List<string> TransparentsShadersNames = new List<string>
		{
			"Custom/TransparentColored",
			"Custom/HSB_HSV_Colorpicker_Transparent"
		};

		private readonly Renderer renderer;
		private RendererParts renderParts;

		private Material[] savedMaterials;

		private MaterialsSet commonMaterials;
		private TransparentMaterialsSet transparentMaterials;
		private ColorizedEffectMaterialsSet colorizedEffectMaterials;

		private EffectOptionConfig currentEffectOption;
		private float currentAlpha = 1.0f;

		private float currentEffectFade = 0f;

		private bool isParticle;
		private bool isShowed = true;

		private IManualColorShift manualShift;
		private MaterialsState materialsState;


		public CachedRenderer(Renderer renderer, float alpha, EffectOptionConfig effectOption)
		{
			// Particle renderers keep their own materials, and every later material call is
			// skipped for them.
			isParticle = renderer != null && renderer.GetComponent<ParticleSystem>() != null;

			if (isParticle || renderer == null) //Если партикл - пропускаем смену материалов
				return;


			/*/Сохраняем исходные материалы рендерера/*/
			savedMaterials = renderer != null ? renderer.materials.CloneMaterials() : null;

			Shader unlitShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");

			// Saved copies that use a transparent shader are switched to the unlit shader.
			foreach (var mat in savedMaterials)
				foreach (var shaderName in TransparentsShadersNames)
					if (shaderName.Equals(mat.shader.name))
						mat.shader = unlitShader;

			this.renderer = renderer;
			renderParts = renderer != null ? renderer.GetComponent<RendererParts>() : null;
			if (renderParts != null)
				renderParts.OnChange += UpdateRendererParts;

			/*/Ищем компонент ручного управления цветом/*/
			manualShift = renderer != null ? renderer.GetComponent<IManualColorShift>() : null;

			currentAlpha = alpha;

			/*/Создаем набор информации для смены материалов/*/
			CreateMaterialSets(effectOption);
		}



		public bool IsValid()
		{
			return isParticle || renderer != null; //Если партикл или есть рендерер
		}

		protected bool IsShowed
		{
			get { return isShowed; }
			set
			{
				if (isShowed == value) return;

				isShowed = value;

				if (renderer != null)
					renderer.enabled = isShowed;
			}
		}


		public EffectOptionConfig CurrentEffectOption
		{
			get { return currentEffectOption; }
			set
			{
				// The effect is stored even when there is no renderer, so the getter still returns
				// it.
				currentEffectOption = value;

				if (renderer == null) return; //Если оигнал был от партикла - не нужно производить смен материалов


				/*/Выставляем необходимый набор материалов в соответсвии с alpha и наличием эффекта в качестве цвета/*/
				UpdateMaterialsState();

				// The colorized set only exists after the first switch to the Colorized state, so
				// it can be null here.
				if (colorizedEffectMaterials != null)
					colorizedEffectMaterials.SwitchCacheToColorized(currentEffectOption); //В комплекте с цветными материалами должны быть эффекты

				UpdateMaterialsAlpha(); //Оставляем прозрачность объек4та той же самой
			}
		}


		/// <summary>
		/// The effect is cleared before the materials are restored, so the effect-driven state
		/// switch happens first.
		/// </summary>
		public void Reset()
		{
			CurrentEffectOption = null;

			if (renderer == null || savedMaterials == null)
				return;

			if (renderParts != null)
				renderParts.OnChange -= UpdateRendererParts;
			renderParts = null;

			/*/Возвращаем объекту исходный набор материалов/*/
			SetMaterialsState(MaterialsState.Default);
		}


		public bool IsMyRender(Renderer ren)
		{
			return renderer != null && renderer.Equals(ren);
		}


		public void SetAlpha(float newAlpha)
		{
			currentAlpha = newAlpha;

			// Alpha at or below 0.01 in absolute value disables the renderer, while the material
			// state is still updated.
			IsShowed = Math.Abs(currentAlpha) > 0.01f;

			if (renderer == null) return; //Если оигнал был от партикла - не нужно производить смен материалов

			UpdateMaterialsState();
			UpdateMaterialsAlpha();
		}

		public void SetEffectAlpha(float currentEffectFade)
		{
			this.currentEffectFade = currentEffectFade;

			if (renderer == null) return; //Если оигнал был от партикла - не нужно производить смен материалов

			UpdateMaterialsState();
			UpdateMaterialsAlpha();

			if (colorizedEffectMaterials != null)
				colorizedEffectMaterials.ColorizeFade = this.currentEffectFade;
		}

		public void SetHueShift(Vector3 shift)
		{
			// The manual component's value wins over the shift passed in.
			currentHueShift = (manualShift != null )? manualShift.GetColorShift: shift;

			if (renderer == null) return; //Если оигнал был от партикла - не нужно производить смен материалов

			commonMaterials.HueShift = currentHueShift;
			transparentMaterials.HueShift = currentHueShift;

			if (colorizedEffectMaterials != null)
				colorizedEffectMaterials.HueShift = currentHueShift;
		}



		/// <summary>
		/// Rebuilding the sets drops the colorized set; it is created again lazily on the next
		/// Colorized state.
		/// </summary>
		private void CreateMaterialSets(EffectOptionConfig effectOption)
		{
			//Создаем всезможные наборы материалов для текущего рендерера
			commonMaterials = new MaterialsSet(savedMaterials, renderParts?.GetHidedIndexes());
			commonMaterials.HueShift = currentHueShift;

			transparentMaterials = new TransparentMaterialsSet(savedMaterials, renderParts?.GetHidedIndexes());
			transparentMaterials.HueShift = currentHueShift;

			colorizedEffectMaterials = null;

			CurrentEffectOption = effectOption;
		}

		private void CreateMovingColorizedMaterials()
		{
			//Набор уже создан - выходим
			if (colorizedEffectMaterials != null)
				return;

			//Создаем набор материалов, способных переливаться
			colorizedEffectMaterials = new ColorizedEffectMaterialsSet(savedMaterials, renderParts?.GetHidedIndexes());
			colorizedEffectMaterials.HueShift = currentHueShift;
		}

		/// <summary>
		/// An active effect takes priority over alpha. With no effect, alpha 1.0 or more gives the
		/// opaque set and anything lower, such as 0.5, gives the transparent set.
		/// </summary>
		private void UpdateMaterialsState()
		{
			if (CurrentEffectOption != null) //Если есть эффект - подмешивем его цветом
				 SetMaterialsState(MaterialsState.Colorized);
			else if (currentAlpha >= 1.0f) //Если нету эффекта и объект полностью непрозрачен
				 SetMaterialsState(MaterialsState.Common);
			else                           //Если нету эффекта и объект полупрозрачен
				 SetMaterialsState(MaterialsState.Transparent);
		}

		private void SetMaterialsState(MaterialsState newState, bool force = false)
		{
			if (renderer == null)
				return; //Какие-то проблемы с рендерером

			// Force lets UpdateRendererParts reapply the same state after the sets were rebuilt.
			if (materialsState == newState && force == false)
				return; //Материалы уже выставлены - выходим

			switch (newState)
			{
				case MaterialsState.Default:
					renderer.materials = savedMaterials;
					break;
				case MaterialsState.Common:
					renderer.materials = commonMaterials.Materials;
					break;
				case MaterialsState.Transparent:
					renderer.materials = transparentMaterials.Materials;
					break;
				case MaterialsState.Colorized:
					// The colorized set is created only when first needed, so renderers that never
					// show effects avoid the extra material copies.
					CreateMovingColorizedMaterials();
					renderer.materials = colorizedEffectMaterials.Materials;
					break;
			}

			materialsState = newState;
		}

		/// <summary>
		/// Common and Default materials carry no alpha, so only the Transparent and Colorized
		/// states get the value.
		/// </summary>
		private void UpdateMaterialsAlpha()
		{
			switch (materialsState)
			{
				case MaterialsState.Default:
					break;
				case MaterialsState.Common:
					break;
				case MaterialsState.Transparent:
					if (transparentMaterials != null)
						transparentMaterials.Alpha = currentAlpha;
					break;
				case MaterialsState.Colorized:
					if (colorizedEffectMaterials != null)
						colorizedEffectMaterials.Alpha = currentAlpha;
					break;
			}
		}


		/// <summary>
		/// When the hidden parts change, every set is rebuilt so the hidden indexes are skipped,
		/// and the current state and alpha are reapplied.
		/// </summary>
		private void UpdateRendererParts()
		{
			if (renderParts == null)
				return;

			CreateMaterialSets(CurrentEffectOption);
			SetMaterialsState(materialsState, force: true);
			if (colorizedEffectMaterials != null)
			{
				colorizedEffectMaterials.SwitchCacheToColorized(currentEffectOption);
				colorizedEffectMaterials.ColorizeFade = currentEffectFade;
			}
			UpdateMaterialsAlpha();
		}



		protected enum MaterialsState
		{
			Default,
			Common,
			Transparent,
			Colorized
		}

	}
}
