/*
 * Shows a hat on the owner by adding visual parts to the owner's visual aspect. At start it scans
 * the owner's clothes for the first id that counts as a hat, looks up that hat's config, and adds
 * each part of its default skin, after owner overrides are applied. The added parts are remembered
 * so that RemoveHat, run before a new hat and on Release, can take them off again.
 */
using System.Collections.Generic;

using Core.GameLogic.Aspects.Configs.Visual;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual;

namespace Core.GameLogic.Aspects
{
	public class HatVisualAspect : BaseAspect, IHatVisualAspect
	{
		private HatVisualAspectConfig Config => GetConfig<HatVisualAspectConfig>();

		/// <summary>
		/// Holds the exact override configs given to the visual aspect, since RemoveVisualPart has
		/// to receive the same configs.
		/// </summary>
		private List<IVisualPartConfig> activeParts = new List<IVisualPartConfig>();
		
		public override void AllAspectsStarted()
		{
			var equipmentAspect = Owner.GetActiveAspect<IEquipmentAspect>();
			if (equipmentAspect == null)
				return;

			string[] ownerClothes = equipmentAspect.GetClothes();
			if (ownerClothes == null || ownerClothes.Length <= 0)
				return;

			// Only the first hat in the clothes list is applied; any later hats are ignored.
			foreach (string pfId in ownerClothes)
			{
				if (!SolleTia.BackEnd.PlayFabClothesCtrl.IsHat(pfId))
					continue;

				SetHat(pfId);
				return;
			}
		}

		public override void Release()
		{
			RemoveHat();
		}

		private void SetHat(string hatPlayFabId)
		{
			// Clears a previous hat before any lookup, so a missing config or default hat leaves
			// the owner with no hat at all.
			RemoveHat();
			
			HatConfig hatConfig = SharedSingletons.ConfigsContainer.GetConfig<HatConfig>(hatPlayFabId);
			if (hatConfig == null)
				return;

			if (hatConfig.DefaultHat == null)
				return;

			SetHat(Owner.GetOverrideForObject<HatSkinConfig>(hatConfig.DefaultHat));
		}


		private void SetHat(HatSkinConfig hatSkin)
		{
			if (hatSkin == null)
				return;

			var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
			if (visualAspect == null)
				return;

			foreach (var visPart in hatSkin.HatParts)
			{
				// Parts with no override result are skipped and never recorded, so RemoveHat
				// leaves them alone.
				var visualPartConfig = Owner.GetOverrideForObject(visPart);
				if (visualPartConfig == null)
					continue;

				visualAspect.AddVisualPart(visualPartConfig);
				activeParts.Add(visualPartConfig);
			}
		}

		private void RemoveHat()
		{
			// Returns early with nothing recorded; without a visual aspect the recorded parts are
			// kept rather than cleared.
			if (activeParts.Count <= 0)
				return;

			var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
			if (visualAspect == null)
				return;

			foreach (var part in activeParts)
			{
				visualAspect.RemoveVisualPart(part);
			}
			
			activeParts.Clear();
		}
	}
}
