/*
 * Extension helpers over IGameObject, Unity GameObject, aspects and configs. They cover
 * null-tolerant lookups of radius, aspects and configs, as-casts, and finding the user that owns
 * an object. Ownership goes through GetUserObject, which maps an object to its user object via the
 * global user registry; IsUserControlledUnit, IsAI and GetUserControlledUnit build on it. The
 * direction and rotation helpers fall back through several aspects to choose a facing.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Configures;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Aspects.Configs;
using Shared.Models;
using Core.Shared.GameLogic.Aspects;
using Shared.Core.Groups;
using Core.Shared.GameLogic.Data;

namespace Core.Shared.GameLogic.GameObjects
{
    public static class IGameObjectExtension
    {
        /// <summary>
        /// Returns 0 when either the object or its config is null.
        /// </summary>
        public static float Radius(this IGameObject gameObject)
        {
            return gameObject?.GameObjectConfig?.Radius ?? 0f;
        }

        /// <summary>
        /// Skips the action when the aspect is absent. The gameObject itself must be non-null.
        /// </summary>
        public static void SafeInvokeAspect<TAspect>(this IGameObject gameObject, Action<TAspect> action) where TAspect : IAspect
        {
            var aspect = gameObject.GetActiveAspect<TAspect>();
            if (aspect != null)
            {
                action.Invoke(aspect);
            }
        }
        
        /// <summary>
        /// A null dictionary is a no-op. Otherwise every skill is released and the keys are
        /// ignored.
        /// </summary>
        public static void Release(this Dictionary<string, ISkill> skills)
        {
            if (skills == null)
            {
                return;
            }

            foreach (var skill in skills.Values)
            {
                skill.Release();
            }
        }
        
        /// <summary>
        /// An as-cast: returns null on a type mismatch instead of throwing.
        /// </summary>
        public static TAspect Cast<TAspect>(this IAspect aspect) where TAspect : class, IAspect
        {
            return aspect as TAspect;
        }

        public static TIGameObject Cast<TIGameObject>(this IGameObject obj) where TIGameObject : class
        {
            return obj as TIGameObject;
        }
        
        /// <summary>
        /// Matches the exact runtime type, so a subclass of TConfig is not found. Returns the first
        /// match, or null when none matches.
        /// </summary>
        public static TConfig TryGetAspectConfig<TConfig>(this GameObjectConfig gameObjectConfig) where TConfig : AspectConfig, new()
        {
            var aspectTypeToFind = typeof(TConfig);

            foreach (var aspect in gameObjectConfig.GetAspects())
            {
                if (aspect.AspectConfig.GetType() == aspectTypeToFind)
                {
                    return (TConfig)aspect.AspectConfig;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns default when the Unity object has no IGameObject component; otherwise it
        /// delegates to the IGameObject overload.
        /// </summary>
        public static TAspect GetActiveAspect<TAspect>(this GameObject gameObject) where TAspect : IAspect
        {
            var obj = gameObject.GetComponent<IGameObject>();
            if (obj == null)
            {
                return default;
            }

            return obj.GetActiveAspect<TAspect>();
        }

        /// <summary>
        /// False for a null object or a null config.
        /// </summary>
        public static bool IsUserObject(this IGameObject obj)
        {
            return obj?.GameObjectConfig?.GameObjectType == GameObjectType.UserObject;
        }
        
        /// <summary>
        /// A user object itself is never its own controlled unit. Any other object counts only if
        /// it equals the Player dependent in its user's respawn aspect.
        /// </summary>
        public static bool IsUserControlledUnit(this IGameObject obj)
        {
            if (obj.IsUserObject())
            {
                return false;
            }

            var user = obj.GetUserControlledUnit();
            return user?.Equals(obj) == true;
        }
        
        /// <summary>
        /// Returns null for null input and returns user objects as they are. Any other object is
        /// looked up by UserId, and any missing step yields null. GameObjectConfig is read without
        /// a null check.
        /// </summary>
        public static IGameObject GetUserObject(this IGameObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            if (obj.GameObjectConfig.GameObjectType == GameObjectType.UserObject)
            {
                return obj;
            }

            return Client.Game.Data.Users.GetUser(obj.UserId)?.InGameUserModel?.GetUserObject();
        }

        /// <summary>
        /// Checks run in this order. The UserObject group decides by whether the control aspect is
        /// an AIControlAspect. The Player group resolves the owning user and recurses on it,
        /// logging an error and answering true when no user is found. Objects in neither group
        /// count as AI.
        /// </summary>
        public static bool IsAI(this IGameObject obj)
        {
            if (obj.GetGroups.Contains(ObjectGroup.UserObject))
            {
                var control = obj.GetActiveAspect<IControlAspect>();
                return control is AIControlAspect;
            }

            if (obj.GetGroups.Contains(ObjectGroup.Player))
            {
                var user = obj.GetUserObject();
                if (user == null)
                {
                    Debug.LogError("Error while try get user object!!!");
                    return true;
                }

                return user.IsAI();
            }

            return true;
        }
        
        /// <summary>
        /// Each step is null-propagated, so a missing user or aspect returns null.
        /// </summary>
        public static IGameObject GetUserControlledUnit(this IGameObject obj)
        {
            var user = obj.GetUserObject();
            var userUnitAspect = user?.GetActiveAspect<IUnitRespawnControlAspect>();
            return userUnitAspect?.GetDependentObject(UserUnitRespawnType.Player);
        }

        /// <summary>
        /// If your object null, or destroyed, return null
        /// </summary>
        public static IGameObject GetIGameObject(this GameObject gameObject)
        {
            var obj = gameObject.GetComponent<IGameObject>();
            if (obj == null || obj.IsDestroyed)
            {
                return null;
            }

            // The result is the proxy's INetworkGameObject, not the obj found above. A live object
            // without an IProxyTarget component still yields null.
            var proxyTarget = gameObject.GetComponent<IProxyTarget<INetworkGameObject>>();
            return proxyTarget?.ProxyObject;
        }

        /// <summary>
        /// Fallback order: face direction, then movement direction, then transform.forward, then
        /// Vector3.zero. A null object goes straight to zero.
        /// </summary>
        public static Vector3 GetDirectionSmart(this IGameObject obj)
        {
            if (obj == null)
            {
                return Vector3.zero;
            }

            var faceDirAspect = obj.GetActiveAspect<IFaceDirectionAspect>()?.FaceDirection;
            if (faceDirAspect.HasValue)
            {
                return faceDirAspect.Value;
            }
            
            var movementDirAspect = obj.GetActiveAspect<IMovableAspect>()?.MovementDirection;
            if (movementDirAspect.HasValue)
            {
                return movementDirAspect.Value;
            }

            return obj.transform?.forward ?? Vector3.zero;
        }
        
        /// <summary>
        /// When the direction falls back to zero, LookRotation gets a zero vector, which Unity
        /// turns into the identity rotation.
        /// </summary>
        public static Quaternion GetRotationSmart(this IGameObject obj)
        {
            return Quaternion.LookRotation(GetDirectionSmart(obj));
        }
    }
}
