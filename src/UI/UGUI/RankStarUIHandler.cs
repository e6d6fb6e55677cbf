/*
 * Drives one rank star's Animator by triggers and mirrors the outcome in filled, so callers can
 * read the star's state without querying the animator. Awake caches the Animator, so none of the
 * state methods may run before it. Each method sets the triggers for its target state and resets
 * every other trigger, so a trigger left pending by an earlier call cannot fire later.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class RankStarUIHandler : MonoBehaviour
    {
        protected const string EMPTY    = "empty";
        protected const string HAS_STAR = "hasStar";
        protected const string BREAK    = "BreakStar";
        protected const string NEW      = "NewStar";
        protected const string GLOW     = "Glow";

        public  bool filled;
        protected Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void InstantEmpty()
        {
            _animator.SetTrigger(EMPTY);
            _animator.ResetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            filled = false;
        }

        public void InstantFill()
        {
            _animator.ResetTrigger(EMPTY);
            _animator.SetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            filled = true;
        }

        /// <summary>
        /// Break and Fill each set two triggers, unlike the instant methods, which set one: Break
        /// pairs HAS_STAR with BREAK and leaves filled false, while Fill pairs EMPTY with NEW and
        /// leaves filled true.
        /// </summary>
        public void Break()
        {
            _animator.ResetTrigger(EMPTY);
            _animator.SetTrigger(HAS_STAR);
            _animator.SetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            filled = false;
        }

        public void Fill()
        {
            _animator.SetTrigger(EMPTY);
            _animator.ResetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            _animator.SetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            filled = true;
        }
        
        public void Glow()
        {
            _animator.ResetTrigger(EMPTY);
            _animator.SetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.SetTrigger(GLOW);
            filled = true;
        }
    }
}
