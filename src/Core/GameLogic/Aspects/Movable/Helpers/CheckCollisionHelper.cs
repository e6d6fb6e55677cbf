/*
 * Collects every collision reported by OnCollisionStay during a physics step, and FixedUpdate
 * clears the list so it holds only the contacts reported since the last physics step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.Aspects.Movable.Helpers
{
    internal class CheckCollisionHelper : MonoBehaviour
    {
        readonly List<Collision> collides = new List<Collision>();

        private void FixedUpdate()
        {
            collides.Clear();
        }

        private void OnCollisionStay(Collision collision)
        {
            collides.Add(collision);
        }
    }
}
