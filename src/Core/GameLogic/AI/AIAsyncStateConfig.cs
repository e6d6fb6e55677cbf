/*
 * Abstract asset that builds an async AI state for an owner game object and reports the object
 * types it targets.
 */
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace Core.GameLogic.AI
{
	public abstract class AIAsyncStateConfig : ScriptableObject, IConfig<IAIAsyncState, IGameObject>
	{
		public abstract Type GetObjectInterfaceType();
        public abstract Type GetObjectType();

        public abstract IAIAsyncState Create(IGameObject owner);
    }
}
