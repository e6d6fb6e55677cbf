/*
 * Holds a serialized MatchRoom reference on a scene component.
 */
using UnityEngine;
using Assets.Scripts.MatchGameRoom;

namespace UI.UGUI
{
    public class MatchRoomStateDriwer : MonoBehaviour
    {
        [SerializeField]
        public MatchRoom roomState;
    }
}
