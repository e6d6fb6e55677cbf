/*
 * Defines a class with only a parameterless constructor and no other members.
 */
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Visual.Guns.GunTraces
{
    public class TeslaTracesController
    {
        public TeslaTracesController()
        {
        }
    }
}
