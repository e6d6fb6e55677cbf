/*
 * Configuration for playing a particle. It holds direction sources, the particle config, a fog of
 * war flag and follow-up actions. Use only runs the follow-up actions in order, with the same
 * context.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual.Particles;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// -/- Экшен, который проигрывает указанный партикл в заданном месте
    /// </summary>
    [Serializable]
    [SerializeConfigInfo("Кастим партикл в заданном месте")]
    public class CastParticleActionConfig : ActionConfig
    {
        /// <summary>
        /// One direction source, given by a context sifter. CustomObjectDirection offers the same
        /// through a custom sifter.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ObjectDirection", "Сифтер поворота, в которой будет создаваться объект")]
        public ContextSiftterIGameObjectConfig ObjectDirection;

        [SerializeField]
        [SerializeFieldName("CustomObjectDirection", "Сифтер поворота, в которой будет создаваться объект")]
        public CustomIGameObjectSifterConfig CustomObjectDirection;

        /// <summary>
        /// Конфиг партикла который нужно проиграть
        /// </summary>
        [SerializeField]
        [SerializeFieldName("ParticleConfig", "Конфиг партикла который нужно проиграть")]
        public ParticleConfig ParticleConfig;

        /// <summary>
        /// Flag for casting the particle while in fog of war.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("CastInFogOfWar", " кастим в тумане")]
        public bool CastInFogOfWar;

        /// <summary>
        /// Экшены, которые выполняются после этого действия
        /// </summary>
        [SerializeField]
        [Core.Shared.GameLogic.Aspects.SerializeFieldName("PostCreateActions", "Экшены,которые будут выполнятся после этого")][ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
            // Runs in array order with the unchanged context. The array must be non-null, since
            // foreach on null throws, unlike ActionConfig.InvokeActions, which tolerates a null
            // list.
            foreach (var item in PostCreateActions)
            {
                item.Use(processContext);
            }
        }
    }
}
