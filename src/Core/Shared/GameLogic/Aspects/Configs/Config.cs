/*
 * Generic base for config assets that build an object of TObjectInterface for an owner through
 * Create, and that expose the base class's instance id through IHasInstanceID.
 */
using Core.Shared.GameLogic.Behaviours;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	public abstract class Config<TObjectInterface,TOwner> : UnionConfig, IHasInstanceID,
		IConfig<TObjectInterface, TOwner> where TOwner  : class
	{
		public abstract TObjectInterface Create(TOwner owner);
		int IHasInstanceID.GetInstanceID() => base.GetInstanceID();
	}
}
