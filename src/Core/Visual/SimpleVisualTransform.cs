/*
 * A plain MonoBehaviour visual transform that passes parenting and child attachment to
 * VisualTransformHelper, using a node-name-to-Transform dictionary built in Awake. Awake also
 * initializes a fog-of-war fader on its transform.
 */
using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.Shared.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Visual {
    public class SimpleVisualTransform : MonoBehaviour, IVisualTransform {
        IVisualTransform parent;
        /// <summary>
        /// Passed by ref to VisualTransformHelper, which fills it in Awake and uses it to resolve
        /// named attachment nodes.
        /// </summary>
        Dictionary<string, Transform> nodesDictionary = new Dictionary<string, Transform>();

        #region IVisualTransform

        public HashSet<IVisualTransform> CildTransforms { get; } = new HashSet<IVisualTransform>();

        public IFaderElement Fader { get; } = new FogOfWarFader();
        
        public IVisualTransform Parent {
            get { return parent; }
            set { VisualTransformHelper.SetParent(this, value, ref parent); }
        }

        #endregion
        
        public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true) {
            return VisualTransformHelper.AddChild(this, child, nodeName, canAddTooRoot, ref nodesDictionary);
        }
        
        public bool AddChild(IVisualTransform child, Transform targetTransform) {
            return VisualTransformHelper.AddChild(this, child, targetTransform, ref nodesDictionary);
        }

        /// <summary>
        /// AddChild calls made before Awake run against the still empty dictionary.
        /// </summary>
        protected void Awake() {
            Fader.Initialize(transform);
            VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
        }
    }
}
