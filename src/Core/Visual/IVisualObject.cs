using Core.Shared.Factories;

namespace Core.Visual
{
    /// <summary>
    /// Pooled visual object: a node of the visual transforms hierarchy that the object factories
    /// keep in their cache.
    /// </summary>
    public interface IVisualObject : IVisualTransform, IUseCache
    {
    }
}
