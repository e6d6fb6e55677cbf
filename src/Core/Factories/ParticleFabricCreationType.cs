/*
 * Creation mode enum for the particle factory, with one member, Default.
 */
namespace Core.Factories
{
    public enum ParticleFabricCreationType
    {
        Default = 0,
    }
}
