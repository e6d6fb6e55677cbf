/*
 * Lets an object turn into another configured object and back. Morph takes a target config, a time
 * and options and returns an IGameObject, and DeMorph also returns one. SetMorphStack installs a
 * stack of MorphingObject entries together with start and duration times.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Morphing;
using Core.Shared.GameLogic.Aspects.Configs;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	public interface IHasMorphing
	{
		float     MorphingTime     { get; set; }
		float     StartMorphTime   { get; set; }
		void      SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime);
		IGameObject   Morph(GameObjectConfig           to, float time, MorphOption migrationOptions);
		IGameObject   DeMorph();
		bool      IsMorphingStackNotEmpty();
		event Action<IGameObject, bool> OnMorphedTo;
		event Action<bool>              OnPreMorph;
	}
}
