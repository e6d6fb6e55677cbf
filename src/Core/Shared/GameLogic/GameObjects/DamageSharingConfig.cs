/*
 * Abstract ScriptableObject base for damage-changing config assets. Subclasses implement Use,
 * which gets the mutable ContextFloatValue and the owner.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Конфиг изменения дамаги, от разных исходов, например крит или от типов объектов")]
    public abstract class DamageSharingConfig : ScriptableObject,
                                                IDamageSharing
    {
        public abstract void Use(ContextFloatValue damageContext, IGameObject owner);
    }
}
