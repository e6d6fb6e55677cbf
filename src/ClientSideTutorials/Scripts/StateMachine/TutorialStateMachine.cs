/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.StateMachine
{
    public class TutorialStateMachine : MonoBehaviour
    {
    }
}
