/*
 * Byte-backed choice of whether a condition checks the target or the caster.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    using System;

    [System.Serializable]
    public enum ConditionTargetType : byte
    {
        Target = 0,
        Caster = 10
    } 
}
