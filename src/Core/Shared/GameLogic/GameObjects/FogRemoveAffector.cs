/*
 * Affector over FogRemoveAffectorConfig that holds a team field and a fog Revealer field; its
 * start, update and dispose hooks add no work.
 */
using Core.Shared.FogOfWar;


namespace Core.Shared.GameLogic.GameObjects
{
    public class FogRemoveAffector: BaseAffector<FogRemoveAffectorConfig>
    {
        Team forTeam;
        Revealer revealer;

        public FogRemoveAffector(FogRemoveAffectorConfig config) : base(config)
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
