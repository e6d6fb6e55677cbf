/*
 * A value driven by a tween. It receives progress as a float percentage, reports its duration and
 * time-scale handling, validates its target and is told when it has finished.
 */
namespace UnityEngine.UI.Extensions.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);

        bool ignoreTimeScale { get; }

        float duration { get; }

        bool ValidTarget();

        void Finished();
    }
}
