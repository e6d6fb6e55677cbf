/*
 * Affector created by RabbitUltSerfWallDamageAffectorConfig, which passes itself to the base
 * constructor. Its start, update and dispose hooks have empty bodies, so the affector does nothing
 * on its own beyond what the base class does.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
  public class RabbitUltSerfWallDamageAffector : BaseAffector<RabbitUltSerfWallDamageAffectorConfig>
  {
    private UpdateTimeout tickTimeout;

    private const string KEY_LAST_HIT_TIME = "RabbitUltLastHitByWallTime";
    private const string KEY_COUNT_ENTERED = "RabbitUltCountEntered";
    private const float fault = 0.01f;

    public RabbitUltSerfWallDamageAffector(RabbitUltSerfWallDamageAffectorConfig config) : base(config)
    {
    }

    protected override void CustomStart()
    {
    }

    protected override void CustomUpdate()
    {
    }

    protected override void CustomDispose()
    {
    }
  }
}
