/*
 * Gives UIDynamicPart one position field that Unity serializes and shows in the inspector.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public partial class UIDynamicPart
    {
        [SerializeField] private Vector3 prefabPosition;
    }
}
