/*
 * On Awake, creates a pool of UIAffector objects from a template and builds an id-to-sprite lookup
 * from the serialized visual settings.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars.Affectors
{
    public class UIPlayerAffectors : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly] private UIAffector affectorTemplate;

        [UsedImplicitly]
        [SerializeField] private UIPlayerAffectorVisualSettings[] affectorVisualSettings;

        private MonoBehaviourPool<UIAffector> affectorsPool;
        private List<UIAffector> currentAffectors = new List<UIAffector>();

        /// <summary>
        /// Filled in Awake. When two entries share an id, the later one replaces the earlier one
        /// because the indexer overwrites.
        /// </summary>
        private Dictionary<string, Sprite> affectorSprites = new Dictionary<string, Sprite>();

        [UsedImplicitly]
        private void Awake()
        {
            // The pool parents its objects under this transform.
            this.affectorsPool = new MonoBehaviourPool<UIAffector>(this.affectorTemplate, this.transform, 2);

            for(var i = 0; i < this.affectorVisualSettings.Length; ++i)
                this.affectorSprites[this.affectorVisualSettings[i].Id] = this.affectorVisualSettings[i].Sprite;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
        }
    }
}
