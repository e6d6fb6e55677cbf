/*
 * Serializable teacher kinds, numbered in steps of ten from 0 to 40.
 */
using System;

namespace Tutorial.DynamicTutorial
{
    [Serializable]
    public enum TeacherType
    {
        SelectHeroTeacher = 0,
        TeacherUnderCharacters = 10,
        WorkshopTeacher = 20,
        TeacherWithButton = 30,
        NewSelectTeacher = 40,
    }
}
