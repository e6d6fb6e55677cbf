using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Fills and reads the table of overrides an object keeps: original object to the object used
    /// in its place.
    /// </summary>
    public static class ObjectOverrideExtensions
    {
        /// <summary>
        /// Adds the overrides of the object config: its own pairs, then those of its override
        /// configs; a later pair for the same object replaces an earlier one.
        /// </summary>
        public static void AddOverides(this Dictionary<UnityEngine.Object, UnityEngine.Object> overrides, GameObjectConfig config)
        {
            if (config == null)
            {
                return;
            }

            var info = config.ObjectOverriders;
            if (info.ConfigOverriders != null)
            {
                overrides.AddOverides(info.ConfigOverriders);
            }

            if (info.OverridersConfigs != null)
            {
                foreach (var overridesConfig in info.OverridersConfigs)
                {
                    if (overridesConfig != null)
                    {
                        overrides.AddOverides(overridesConfig.GetPairsEnumerable());
                    }
                }
            }
        }

        public static void AddOverides(this Dictionary<UnityEngine.Object, UnityEngine.Object> overrides, IEnumerable<IObjectOverridePair> pairs)
        {
            if (pairs == null)
            {
                return;
            }

            foreach (var pair in pairs)
            {
                if (pair?.From != null)
                {
                    overrides[pair.From] = pair.To;
                }
            }
        }

        /// <summary>
        /// The object that replaces obj, which may be null when it is overridden by nothing; obj
        /// itself when it has no override.
        /// </summary>
        public static TObj GetOverrideForObject<TObj>(this Dictionary<UnityEngine.Object, UnityEngine.Object> overrides, TObj obj) where TObj : UnityEngine.Object
        {
            if (obj != null && overrides.TryGetValue(obj, out var overrideObject))
            {
                return overrideObject as TObj;
            }

            return obj;
        }
    }
}
