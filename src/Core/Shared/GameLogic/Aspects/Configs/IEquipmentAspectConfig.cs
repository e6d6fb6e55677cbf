/*
 * Equipment config contract that exposes only the default gun configuration.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    using Core.GameLogic.Guns;
using JetBrains.Annotations;

    public interface IEquipmentAspectConfig
    {
        GunConfig DefaultGunConfig { get; }
    }
}
