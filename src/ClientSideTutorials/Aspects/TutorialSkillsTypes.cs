/*
 * Serializable tutorial skill kinds numbered from 1, so the default value 0 matches no member.
 */
using System;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    public enum TutorialSkillsTypes
    {
        Boomerang = 1,
        FlameGrenade = 2,
    }
}
