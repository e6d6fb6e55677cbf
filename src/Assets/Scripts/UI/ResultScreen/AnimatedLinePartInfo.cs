/*
 * Pairs a roadmap line part handler with the time its animation should take.
 */
namespace Assets.Scripts.UI.ResultScreen
{
    public class AnimatedLinePartInfo
    {
        public RoadMapLinePartHandler handler;
        public float animationTime;

        public AnimatedLinePartInfo(RoadMapLinePartHandler handler, float time)
        {
            this.handler = handler;
            this.animationTime = time;
        }
    }
}
