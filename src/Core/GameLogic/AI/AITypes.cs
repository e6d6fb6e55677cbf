/*
 * AI enums for difficulty, spawn-area kinds for two base-tower modes, skill categories, state
 * logic and how states may be entered.
 */
using System;
using System.Collections.Generic;

namespace Core.GameLogic.AI
{
    /// <summary>
    /// Values step by 10, so numeric comparison ranks Easy below Medium below Hard.
    /// </summary>
    public enum AIDifficulty
    {
        Easy = 0,
        Medium = 10,
        Hard = 20,
    }

    public enum DMFBaseTowerSpawnAreaType
    {
        Base = 0,
        BaseBottle = 1,
        MiddleNeytral = 2,
    }

    [Serializable]
    public enum SkillType
    {
        AttackType = 0,
        DefenceType = 1,
        MovementType = 2,
        OthersType = 3,
    }

    public enum StateLogic
    {
        Ordinary = 0,
        Attack = 1,
        Escape = 2,
        Pursue = 3,
        Movement = 4,
    }

    public enum StateType
    {
        Any = 0,
        OnlyTransitionsFromStates = 1,
        OnlyForceTransitions = 2,
    }

    public enum WDBaseTowerSpawnAreaType
    {
        Top = 0,
        Middle = 1,
        Right = 2,
    }
}
