/*
 * Releasable aspect with an IsActivated flag and a settable bool callback, OnChangeActivate.
 */
using System;
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
	public interface IActivatedAspect:IAspect,IReleasable
	{
		Action<bool> OnChangeActivate { get; set; }
		bool         IsActivated      { get; }
	}
}
