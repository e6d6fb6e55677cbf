/*
 * Byte-backed comparison operators, ordered from Less to More in steps of ten.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    using System;

    [System.Serializable]
    public enum Comparison : byte
    {
        Less = 10,        
        LessOrEqual = 20,
        Equal = 30,  
        MoreOrEqual = 40,
        More = 50       
    } 
}
