/*
 * Reports both an interface type and a concrete object type as System.Type values.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    using System;

    public interface IGetType
    {                
        Type ObjectInterfaceType { get; }
        Type ObjectType          { get; }                
    }
}
