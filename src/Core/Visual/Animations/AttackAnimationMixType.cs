/*
 * How attack animations blend: Additive is 0 and Override is 8.
 */
using System;

namespace Core.Visual.Animations
{
    [Serializable]
    public enum AttackAnimationMixType
    {
        Additive,
        Override = 8
    }
}
