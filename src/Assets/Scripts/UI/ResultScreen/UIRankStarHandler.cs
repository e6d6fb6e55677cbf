/*
 * Plays one rank star through Animator triggers and records in filled whether the star counts as
 * filled. Each method sets the triggers for its transition and resets every other one, so a
 * trigger left pending by an earlier call cannot fire afterwards. UIRankHandler reads filled to
 * decide which stars to glow or break while animating a rank change.
 */
using UnityEngine;


namespace Assets.Scripts.UI.ResultScreen
{
    public class UIRankStarHandler : MonoBehaviour
    {
        protected const string EMPTY = "empty";
        protected const string HAS_STAR = "hasStar";
        protected const string BREAK = "BreakStar";
        protected const string NEW = "NewStar";
        protected const string GLOW = "Glow";

        public bool filled = false;

        protected Animator _animator;

        void Awake()
        {
            // Cached once; every state method uses it, so none of them may be called before Awake
            // has run.
            this._animator = GetComponent<Animator>();
        }

        public void InstantEmpty()
        {
            this._animator.SetTrigger(EMPTY);
            this._animator.ResetTrigger(HAS_STAR);
            this._animator.ResetTrigger(BREAK);
            this._animator.ResetTrigger(NEW);
            this._animator.ResetTrigger(GLOW);
            this.filled = false;
        }

        public void InstantFill()
        {
            this._animator.ResetTrigger(EMPTY);
            this._animator.SetTrigger(HAS_STAR);
            this._animator.ResetTrigger(BREAK);
            this._animator.ResetTrigger(NEW);
            this._animator.ResetTrigger(GLOW);
            this.filled = true;
        }

        public void Break()
        {
            this._animator.ResetTrigger(EMPTY);
            this._animator.SetTrigger(HAS_STAR);
            // Sets the filled state with the break trigger so the break plays from a visible star;
            // filled becomes false at once, before the animation ends.
            this._animator.SetTrigger(BREAK);
            this._animator.ResetTrigger(NEW);
            this._animator.ResetTrigger(GLOW);
            this.filled = false;
        }

        public void Fill()
        {
            // Starts from the empty state and then plays the new-star transition, so the star
            // appears to fill rather than jump to filled.
            this._animator.SetTrigger(EMPTY);
            this._animator.ResetTrigger(HAS_STAR);
            this._animator.ResetTrigger(BREAK);
            this._animator.SetTrigger(NEW);
            this._animator.ResetTrigger(GLOW);
            this.filled = true;
        }

        public void Glow()
        {
            this._animator.ResetTrigger(EMPTY);
            this._animator.SetTrigger(HAS_STAR);
            this._animator.ResetTrigger(BREAK);
            this._animator.ResetTrigger(NEW);
            // Glow keeps the star filled; it only adds the glow transition on top of the filled
            // state.
            this._animator.SetTrigger(GLOW);
            this.filled = true;
        }
    }
}
