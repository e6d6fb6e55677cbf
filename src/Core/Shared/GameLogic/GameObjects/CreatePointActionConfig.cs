/*
 * Creates a point object at a position from ObjectPosition, with a rotation chosen from one of two
 * sources. CreateObject refuses a missing CreatedObjectConfig, then writes the rotation into the
 * currentRotation field. It then passes the evaluated position to a private overload. Rotation
 * defaults to identity. A custom object yields a look rotation from the root object toward it.
 * Failing that, ObjectRotation supplies Euler angles.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Экшен создающий точку")]
    [ItsCreateIGameObject]
    public partial class CreatePointActionConfig : CreateObjectActionConfig
    {
        [SerializeField]
        public ContextSiftterVector3Config ObjectPosition;
        /// <summary>
        /// Instance field overwritten on every CreateObject call rather than passed as a parameter.
        /// </summary>
        private Quaternion currentRotation;

        protected override IGameObject CreateObject(ProcessContext context)
        {
            if (CreatedObjectConfig == null)
            {
                Debug.LogError("You try create null object point config. Set his from skill editor!");
                return null;
            }

            currentRotation = Quaternion.identity;
            // Custom sifter wins and is evaluated twice; for example, root at (0,0,0) and custom
            // object at (0,0,5) gives forward (0,0,1), which yields the identity rotation.
            if (CustomIGameObjectRotation?.Evaluate(context) != null)
            {
                currentRotation = Quaternion.LookRotation((CustomIGameObjectRotation.Evaluate(context).Position - context.RootObject.Position).normalized);
            } else if (ObjectRotation != null)
            {
                // Only Euler angles are copied, from GetRotationSmart of the evaluated object.
                currentRotation.eulerAngles = ObjectRotation.Evaluate(context).GetRotationSmart().eulerAngles;
            }
            
            // ObjectPosition must be non-null, since it is evaluated without a check.
            return CreateObject(context, ObjectPosition.Evaluate(context));
        }

        private IGameObject CreateObject(ProcessContext context, Vector3 pointPosition)
        {
            return null;
        }
    }
}
