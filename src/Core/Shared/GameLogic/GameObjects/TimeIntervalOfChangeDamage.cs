/*
 * Whether a damage change happens before or after modifications are applied.
 */
using System;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public enum TimeIntervalOfChangeDamage
    {
        BeforeApplyingModification,
        AfterApplyingModifications
    }
}
