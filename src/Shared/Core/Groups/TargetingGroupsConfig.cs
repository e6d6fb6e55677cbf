/*
 * ScriptableObject asset, creatable from Unity's Create menu, holding an ObjectGroup array that
 * the membership extension checks compare against.
 */
using UnityEngine;

namespace Shared.Core.Groups
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Targeting Groups", menuName = "Configs/LayerConfigs/Tg-Config")]
    public class TargetingGroupsConfig : ScriptableObject
    {
        public ObjectGroup[] Groups;
    }
}
