/*
 * Player indicator that hides its content while the player is dead or invisible to a non-teammate,
 * and skips base updates in those cases.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public class UIPlayerIndicator : UIMinimapTeamIndicator
    {
        [SerializeField]
        private Color localPlayerColor = Color.green;

        private bool _isDead;
        private bool _isTeammate;
        private bool _isInvisible;

        protected override void InternalInitialize()
        {
            base.InternalInitialize();
            // Invisibility is reset on every Initialize, including reuse from a pool, while the
            // dead and teammate flags are kept.
            _isInvisible = false;
        }

        protected override void Update()
        {
            bool isInvisibilityAndNotTeammate = _isInvisible && _isTeammate == false;
            if (!_isDead && isInvisibilityAndNotTeammate == false)
            {
                base.Update();
            }
        }

        private void OnDeathStateChanged(bool isDead)
        {
            _isDead = isDead;
            SetActiveContent(!isDead);
        }

        private void OnInvisibilityStateChanged(bool isInvisible)
        {
            _isInvisible = isInvisible;
            // The && binds before the ||, so this reads as (invisible and not a teammate) or dead.
            bool shouldHide = _isInvisible && !_isTeammate || _isDead;
            SetActiveContent(!shouldHide);
        }
    }
}
