/*
 * Networked, serializable contract for casting skills. Skills are looked up by string id, and
 * callbacks report changes in skill state and stages of the cast process. Complex float values
 * hold the skill reloading and global cooldown modifiers.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using System;

    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.GameLogic.GameObjects;

    using Core.Shared.GameLogic.Aspects;
    using UnityEngine.Networking;
    using global::Core.Shared.Factories;
    using global::Shared.Models;
    using global::Core.Shared.ComplexValue;
    using global::Shared.UnityHelpers.NetworkExtension;

    public interface ICastSkillsAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        Action<ISkill, SkillState>     OnSkillStateChange    { get; set; }

        /// <summary>
        /// The stage argument is a CastSkillProccesStage, which declares only PreCast.
        /// </summary>
        Action<CastSkillProccesStage, ICastSkillProcces> OnCastSkillProccesStage { get; set; }

        ISkill GetSkill(string skillId);

        ComplexFloatValue SkillReloadingModificator { get; }
        ComplexFloatValue GlobalCoolDownModificator { get; }
    }
}
