/*
 * Trap contract that exposes lists of linked and deactivated pressure traps, and a settable
 * OnPressed callback that carries a boolean.
 */
namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
	using System;
using System.Collections.Generic;

    using global::Core.Shared.GameLogic.GameObjects ;
	using global::Core.Shared.GameLogic.Configures ;
	using global::Core.GameLogic.Morphing ;
	
	using global::Core.Shared.Factories ;
	
	
	public interface ITrapAspect : IAspect, global::Core.GameLogic.IReleasable
	{

		/// <summary>
		/// Both lists are returned directly, so callers can add or remove entries.
		/// </summary>
		List<PressureTrapAspect> LinkedTraps      { get; }
		List<PressureTrapAspect> DeactivatedTraps { get; }
		
		Action<bool> OnPressed { get; set; }
	}
}
