/*
 * Base for aspects that drive a unit's Animator. It holds parameter and layer names as precomputed
 * hashes and finds the Animator and its UnitBasicAnimator lazily. Both cached references are
 * dropped whenever the visual aspect reports a changed visual, so they are looked up again on the
 * new model. The subscription made in AllAspectsStarted is removed in Release.
 */
using Core.GameLogic.Aspects;
using Core.Visual.Animations;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public abstract class AnimationAspect : BaseAspect
    {
        protected const string ATTACK_SPECIAL_NAME = "Special";
        protected const string ATTACK_LAYER_ADDITIVE_NAME = "AttackAdditive";
        protected const string ATTACK_LAYER_OVERRIDE_NAME = "AttackOverride";
        protected const string EMPTY_LAYER_TAG = "Empty";
        protected const float ATTACK_TRANSITION_WAIT_TIME = 0.15f;

        protected const float MOVE_ANIM_SPEED_MAX = 3f;
       
        /// <summary>
        /// Each name is hashed once per type with Animator.StringToHash, so animator calls can pass
        /// ints instead of strings.
        /// </summary>
        protected static int ANIMATOR_VELOCITY_Z = Animator.StringToHash("velZ");
        protected static int ANIMATOR_VELOCITY_X = Animator.StringToHash("velX");
        protected static int ANIMATOR_VELOCITY_MAGNITUDE = Animator.StringToHash("velMagnitude");
        protected static int ANIMATOR_MOVE_ANIM_SPEED = Animator.StringToHash("moveAnimSpeed");
        protected static int ANIMATOR_ATTACK_UP_SHOTING = Animator.StringToHash("UpShoting");

        protected static int ANIMATOR_ATTACK_POSE = Animator.StringToHash("AttackPose");
        protected static int ANIMATOR_ATTACK_PLAY = Animator.StringToHash("AttackPlay");
        protected static int ANIMATOR_ATTACK_STOP = Animator.StringToHash("AttackStop");
        
        protected static int ANIMATOR_ATTACK_START = Animator.StringToHash("AttackStart");
        protected static int ANIMATOR_ATTACK_LOOP = Animator.StringToHash("AttackLoop");
        protected static int ANIMATOR_ATTACK_END = Animator.StringToHash("AttackEnd");

        /// <summary>
        /// These hashes are public so other classes can use the same special-animation hashes.
        /// </summary>
        public static int ANIMATOR_SPECIAL_PLAY = Animator.StringToHash("SpecialPlay");
        public static int ANIMATOR_SPECIAL_STOP = Animator.StringToHash("SpecialStop");

        public static int ANIMATOR_SPECIAL_START = Animator.StringToHash("SpesialStart");
        public static int ANIMATOR_SPECIAL_LOOP = Animator.StringToHash("SpecialLoop");
        public static int ANIMATOR_SPECIAL_END = Animator.StringToHash("SpesialEnd");

        private Animator animatorCache;
        private UnitBasicAnimator unitBasicAnimatorCache;
        
        protected Shared.GameLogic.Aspects.Configs.AnimationSpecialAspectConfig animationSpecialAspectConfig
        {
            get { return GetConfig<Shared.GameLogic.Aspects.Configs.AnimationSpecialAspectConfig>(); }
        }

        protected IVisualAspect VisualAspect { get; private set; }
        
        protected virtual Animator animator
        {
            get
            {
                // Unity's null check also treats a destroyed Animator as missing, so it is
                // searched for again; inactive children are included.
                if (!animatorCache)
                {
                    animatorCache = GetComponentInChildren<Animator>(true);
                }
                return animatorCache;
            }
        }
        
        protected virtual bool animatorIsReady
        {
            get{ return animator != null && animator.isInitialized; }
        }

        protected virtual UnitBasicAnimator unitBasicAnimator
        {
            get
            {
                // Only looked up once an Animator is found, and only on that Animator's own
                // GameObject.
                if (!unitBasicAnimatorCache && animator)
                {
                    unitBasicAnimatorCache = animator.GetComponent<UnitBasicAnimator>();
                }
                return unitBasicAnimatorCache;
            }
        }

        public override void AllAspectsStarted()
        {
            // This is null when the owner has no active visual aspect; in that case the cache is
            // only cleared on Release.
            VisualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (VisualAspect != null)
            {
                VisualAspect.OnChangeVisual += OnChangeVisual;
            }
        }

        public override void Release()
        {
            // Clears the cached component references so none are kept after release.
            ClearCache();
            if (VisualAspect != null)
            {
                VisualAspect.OnChangeVisual -= OnChangeVisual;
            }
        }

        private void OnChangeVisual()
        {
           // A new visual may carry a different Animator, so both caches are dropped and refilled
           // on next access.
           ClearCache();
        }
        
        protected void ClearCache()
        {
            animatorCache = null;
            unitBasicAnimatorCache = null;
        }
    }
}
