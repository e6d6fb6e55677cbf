/*
 * Affector over UseActionAffectorConfig that also takes a target object at construction; its timer
 * starts at 0 and its hooks add no work.
 */
using Core.Shared.GameLogic.Aspects.ActionAspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects {
    public class UseActionAffector : BaseAffector<UseActionAffectorConfig>
    {
        private float CurrentTime = 0;
        private IGameObject target;
        public UseActionAffector(UseActionAffectorConfig config, IGameObject target) : base(config)
        {
            // Stored as given; nothing here checks it for null.
            this.target = target;
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomDispose()
        {
        }

        protected override void CustomUpdate()
        {
            
        }
    }
}
