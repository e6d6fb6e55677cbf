/*
 * Factory config whose Create builds an object for an owner. The owner must be a class type, and
 * the variance on the type parameters allows substitution.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    public interface IConfig<out TObjectInterface, in TOwner> where TOwner : class
    {        
        TObjectInterface Create(TOwner owner);
    }
}
