/*
 * ScriptableObject asset, creatable from Unity's Create menu, holding an ObjectGroup array that
 * the membership extension checks read.
 */
using UnityEngine;

namespace Shared.Core.Groups
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Object Groups", menuName = "Configs/LayerConfigs/Og-Config")]
    public class ObjectGroupsConfig : ScriptableObject
    {
        public ObjectGroup[] Groups;
    }
}
