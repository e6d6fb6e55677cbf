/*
 * Base for affectors bound to a typed config. The public IAffector methods keep the shared state
 * (hash, caster, stack count) and hand the real work to abstract Custom hooks that subclasses
 * supply. Initialize stores the hash, and Start stores the caster before calling CustomStart.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    public abstract class BaseAffector<TConfig> : IAffector where TConfig : AffectorConfig
    {
        protected abstract void CustomStart();
        protected abstract void CustomDispose();
        protected abstract void CustomUpdate();
        
        protected BaseAffector(TConfig config)
        {
            Config = config;
        }

        public TConfig Config { get; protected set; }
        /// <summary>
        /// Explicit interface member that exposes the typed config as the base AffectorConfig to
        /// callers holding only IAffector.
        /// </summary>
        AffectorConfig IAffector.Config => Config;
        public IGameObject Caster { get; private set; }

        public int CountStackAffectors { get; set; }

        public AffectorTag[] AffectorTags => Config.AffectorTags;

        #region IAffector
        public int AffectorHash { get; private set; }
        
        public void Initialize(int hash)
        {
            AffectorHash = hash;
        }
        
        public void Start(IGameObject target, IGameObject caster)
        {
            Caster = caster;
            CustomStart();
        }

        public void Dispose()
        {
            // CustomDispose runs before Caster is cleared, so the hook can still read the caster.
            CustomDispose();
            Caster = null;
        }
        
        public void Stack()
        {
            // Each call adds one and then notifies subclasses; for example, two Stack calls on a
            // fresh affector leave 2 and call OnChangeStack twice.
            CountStackAffectors++;
            OnChangeStack();
        }
        
        protected virtual void OnChangeStack()
        {
            
        }

        public void Update()
        {
            CustomUpdate();
        }
        
        #endregion
        
        
    }
}
