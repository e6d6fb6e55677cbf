/*
 * Tracks named groups of material indexes on a renderer that can be hidden, and publishes the
 * union of hidden indexes. Each serialized part has an id and a list of material indexes.
 * SetRenderPartVisibility sets the Hided flag of every part with that id, rebuilds the hidden
 * index set and raises OnChange. Release unhides all parts and raises OnChange only if something
 * was hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual {
    [RequireComponent(typeof(Renderer))]
    public class RendererParts : MonoBehaviour, IRendererParts {
        [Serializable]
        public struct RendererPart {
            [SerializeField] public string PartId;
            [SerializeField] public int[] MaterialId;
            /// <summary>
            /// Runtime-only state that is not edited in the Inspector; it is reset by Release.
            /// </summary>
            [HideInInspector] public bool Hided;
        }

        readonly HashSet<int> hidedIndexes = new HashSet<int>();

        #region IRendererParts

        [UsedImplicitly, SerializeField] RendererPart[] parts;

        public event Action OnChange;
        
        public int[] GetHidedIndexes() {
            // Returns null rather than an empty array when nothing is hidden, so callers must
            // check for null.
            return hidedIndexes.Count > 0 ? hidedIndexes.ToArray() : null;
        }

        #endregion

        #region IReleasable realization

        public void Release() {
            for (var i = 0; i < parts.Length; i++) {
                parts[i].Hided = false;
            }

            if (hidedIndexes.Count > 0) {
                hidedIndexes.Clear();
                OnChange?.Invoke();
            }
        }

        #endregion

        public void SetRenderPartVisibility(string partId, bool hide) {
            // A null or empty id is ignored.
            if (string.IsNullOrEmpty(partId)) {
                return;
            }

            var updated = false;
            for (var i = 0; i < parts.Length; i++) {
                if (partId.Equals(parts[i].PartId)) {
                    // If a matching part already has the requested state, the call returns at once
                    // without rebuilding or raising OnChange.
                    if (parts[i].Hided == hide) {
                        return;
                    }
                    parts[i].Hided = hide;
                    updated = true;
                }
            }

            if (!updated) {
                return;
            }
            
            UpdateHidedParts();
        }

        /// <summary>
        /// Rebuilds from scratch so shared indexes stay correct. With A listing [0,2] and B listing
        /// [2,3], both hidden, the set is {0,2,3}; unhiding A gives {2,3}, so index 2 stays hidden
        /// while any hidden part lists it.
        /// </summary>
        private void UpdateHidedParts() {
            hidedIndexes.Clear();
            foreach (var part in parts) {
                if (part.Hided) {
                    foreach (var id in part.MaterialId) {
                        if (!hidedIndexes.Contains(id)) {
                            hidedIndexes.Add(id);
                        }
                    }
                }
            }
            OnChange?.Invoke();
        }
    }
}
