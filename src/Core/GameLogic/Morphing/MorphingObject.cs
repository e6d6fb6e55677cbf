/*
 * Immutable record of one morph: the target GameObjectConfig, when the morph started, how long it
 * lasts and which MorphOption applies. The two string constants are public keys that other code
 * can share.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Morphing
{
    public class MorphingObject
    {
        public const string CONTEXT_LAST_HEAL_VALUE = "MorphLastHealValue";
        public const string CONTEXT_LAST_RAGE_VALUE = "MorphLastRageValue";

        public GameObjectConfig GameObjectConfig { get; }

        public float StartMorphTime { get; }
        public MorphOption MorphOption { get; }
        public float MorphTime { get; }

        public MorphingObject(GameObjectConfig config, float startMorphTime, float morphTime, MorphOption morphOption) 
        {
            GameObjectConfig = config;
            StartMorphTime = startMorphTime;
            MorphTime = morphTime;
            MorphOption = morphOption;
        }

        /// <summary>
        /// Static factory that only forwards to the constructor; it adds no validation or defaults.
        /// </summary>
        public static MorphingObject Create(GameObjectConfig config, float startMorphTime, float morphTime, MorphOption morphOption)
        {
            return new MorphingObject(config, startMorphTime, morphTime, morphOption);
        }
    }
}
