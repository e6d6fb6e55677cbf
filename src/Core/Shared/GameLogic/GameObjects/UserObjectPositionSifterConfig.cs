/*
 * Reads a game object from the context and returns the position of its user-controlled unit, its
 * user object, or the object itself, chosen by ObjectType.
 */
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Behaviours;
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = nameof(UserObjectPositionSifterConfig), menuName = "Configs/EvaluatorConfigs/" + nameof(UserObjectPositionSifterConfig))]
    [SerializeConfigInfo("Получает GameObject из контекста и берет его позицию")]
    public partial class UserObjectPositionSifterConfig : ContextSiftterVector3Config
    {
        /// <summary>
        /// Chooses which related object's position Evaluate returns.
        /// </summary>
        [SerializeField]
        public UserObjectSiftingType ObjectType;

        public override Vector3 Evaluate(ProcessContext context)
        {
            IGameObject userObject = context.Get<IGameObject>(GameObjectId.ToString());
            switch (ObjectType)
            {
                case UserObjectSiftingType.UserControledUnit:
                    return userObject.GetUserControlledUnit().Position;
                case UserObjectSiftingType.UserObject:
                    return userObject.GetUserObject().Position;
                // An unrecognised ObjectType is logged and falls through to the context object's
                // own position.
                default:
                    Debug.LogErrorSkills($"Unnoun sift type: {ObjectType}");
                    break;
            }
            return userObject.Position;
        }
    }
}
