/*
 * Finds the skill instance for a SkillConfig on a game object in two steps: it first chooses whose
 * cast-skills aspect to search, then looks the skill up there by the config's PlayFabId. The
 * choice depends on whether the object is itself a user object and on the config's
 * ControlSkillTransaction, and it picks the user object, the player unit that user object
 * controls, or the object itself. Every lookup step is null-propagated, so a missing user, aspect
 * or unit yields null rather than an exception.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Configures;
using Core.Configs.TargetingSystem;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.GameObjects.CastSkills;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects;
using UnityEngine.Networking;

namespace Core.GameLogic.Configures.Skills
{
    public static class SkillExtensions
    {
        public static ISkill GetSkill(this IGameObject obj, SkillConfig skillConfig)
        {
            // Both null checks log and return null; the config is checked first because the object
            // check's message uses its PlayFabId.
            if (skillConfig == null)
            {
                Debug.LogError($"null config for search skill!");
                return null;
            }

            if (obj == null)
            {
                Debug.LogError($"null IGameObject for search skill! {skillConfig.PlayFabId}");
                return null;
            }

            ICastSkillsAspect castSkills = null;

            // On this branch obj itself stands in for the user object that the else branch reaches
            // through the user's in-game model.
            if (obj.GameObjectConfig.GameObjectType == GameObjectType.UserObject)
            {
                switch (skillConfig.ControlSkillTransaction)
                {
                    case CastSkillControlTransaction.ByUserObject:
                        castSkills = obj.GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.ByUserControlledUnit:
                        var respawnControl = obj.GetActiveAspect<IUnitRespawnControlAspect>();
                        var playerUnit = respawnControl?.GetDependentObject(UserUnitRespawnType.Player);
                        castSkills = playerUnit?.GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.BySelfObject:
                        // Logs an error yet still resolves to the object's own aspect, the same
                        // result as ByUserObject.
                        Debug.LogError(
                            "Кастим скилы user object'ом', через SelfObject транзакцию. Ты играешь в опасные игры, парниша. Прорисёрчи, всё ли норм.");
                        castSkills = obj.GetActiveAspect<ICastSkillsAspect>();
                        break;
                }
            }
            else
            {
                // For any other object type the owning user is found by UserId, and the user
                // object and the controlled player unit are reached from its in-game model.
                var user = Client.Game.Data.Users.GetUser(obj.UserId);
                switch (skillConfig.ControlSkillTransaction)
                {
                    case CastSkillControlTransaction.ByUserObject:
                        castSkills = user?.InGameUserModel?.GetUserObject()?.GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.ByUserControlledUnit:
                        castSkills = user?.InGameUserModel?.GetUserObject()
                            ?.GetActiveAspect<IUnitRespawnControlAspect>()
                            ?.GetDependentObject(UserUnitRespawnType.Player)
                            ?.GetActiveAspect<ICastSkillsAspect>();
                        break;
                    case CastSkillControlTransaction.BySelfObject:
                        castSkills = obj.GetActiveAspect<ICastSkillsAspect>();
                        break;
                }
            }

            // A ControlSkillTransaction value not handled above leaves castSkills null, so the
            // method returns null.
            return castSkills?.GetSkill(skillConfig.PlayFabId);
        }
    }
}
