/*
 * Unity component that reports its own GameObject through OnExit when disabled or destroyed;
 * GetCollisionObserver reuses an existing instance or adds one.
 */
using System;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects
{
    public class CollisionObserver : MonoBehaviour
    {
        public Action<GameObject> OnExit;

        public static CollisionObserver GetCollisionObserver(GameObject obj)
        {
            var res = obj.GetComponent<CollisionObserver>();
            if (res == null)
                res = obj.AddComponent<CollisionObserver>();

            return res;
        }
        
        protected void OnDisable()
        {
            OnExit?.Invoke(gameObject);
        }

        /// <summary>
        /// Unity runs OnDisable before OnDestroy on an enabled component, so OnExit can fire twice.
        /// </summary>
        protected void OnDestroy()
        {
            OnExit?.Invoke(gameObject);
        }
    }
}
