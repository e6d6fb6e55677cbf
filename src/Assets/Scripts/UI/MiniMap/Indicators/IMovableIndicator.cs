/*
 * Contract for a minimap indicator tied to an owner GameObject that can be re-owned, shown or
 * hidden, moved and destroyed, plus a three-way team colour choice.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public interface IMovableIndicator
    {
        GameObject Owner { get; }

        void Initialize(GameObject newOwner, bool moveImmediately = true);

        void SetActiveContent(bool active);

        void UpdatePosition();

        void Destroy();
    }

    public enum IndicatorTeamColorType
    {
        TeamColorPlayer = 0,
        TeamColorAlly = 1,
        TeamColorEnemy = 2,
    }
}
