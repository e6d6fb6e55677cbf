/*
 * Damage sharing rule that multiplies the context's damage by Damage only when every group of the
 * owner appears in Groups. For example, owner groups {A,B}, Groups {A,B,C} and Damage 0.5 turn 100
 * into 50.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using System.Linq;
using Core.GameLogic;
using Core.Shared.GameLogic;
using UnityEngine;
using GroupId = System.String;

namespace Shared.Core.Groups
{
  [CreateAssetMenu(fileName = "DamageGroupsConfig", menuName = "Configs/LayerConfigs/DamageGroupsConfig")]
  [System.Serializable]
  public class DamageGroupsConfig : DamageSharingConfig
  {
    public ObjectGroup[] Groups;
    public float Damage;

    public override void Use(ContextFloatValue damageContext, IGameObject owner)
    {
      var groups = owner.GetGroups;
      var currentHitingGroupsCount = 0;
      foreach (var group in groups)
        if (this.Groups.Contains(group))
          currentHitingGroupsCount++;
      // An owner with no groups also passes, since 0 equals 0.
      if (currentHitingGroupsCount == groups.Count)
        damageContext.SetValue(damageContext.Value * Damage);
    }
  }
}
