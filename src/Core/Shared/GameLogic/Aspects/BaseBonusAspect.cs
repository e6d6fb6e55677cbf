/*
 * Concrete aspect for IBonusAspect that carries a NetworkAspectProcessor attribute with
 * GameObjectType.Unit; it adds nothing beyond BaseAspect, and its Release does no work.
 */
using Core.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects {
    [NetworkAspectProcessor(GameObjectType.Unit)]
    public class BaseBonusAspect : Core.GameLogic.Aspects.BaseAspect, IBonusAspect
    {
        public BaseBonusAspect()
        {
        }

        public override void Release()
        {

        }
    }

}
