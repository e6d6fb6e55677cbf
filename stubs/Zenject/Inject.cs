// Stand-in for Zenject (Zenject.InjectAttribute): marks the members a container would fill; no container runs here.
using System;

namespace Zenject
{
    /// <summary>
    /// Marks a field, property or method whose value (or arguments) the container supplies.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method |
                    AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
    }
}
