/*
 * Network message type with no fields of its own and no serialization overrides.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class EmptyMessage : MessageBase
    {
    }
}
