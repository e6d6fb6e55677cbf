// Stand-in for the Unity engine (UnityEngine.Animator and its controllers, clips and state info): keeps parameters, states and layers as set; plays no motion.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An animation clip; a blank one lasts one second at 60 frames a second.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
    }

    /// <summary>A controller asset an Animator runs; a loaded one is blank, with no clips.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] Clips => new AnimationClip[0];
    }

    /// <summary>A controller that swaps the clips of another one by clip name; the overrides set are kept.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public int overridesCount => runtimeAnimatorController == null ? 0 : runtimeAnimatorController.Clips.Length;

        public AnimationClip this[string name]
        {
            get { return overrides.TryGetValue(name, out var clip) ? clip : null; }
            set { overrides[name] = value; }
        }

        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overridesList)
        {
            overridesList.Clear();
            if (runtimeAnimatorController == null) return;
            foreach (var clip in runtimeAnimatorController.Clips)
            {
                overridesList.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, this[clip.name]));
            }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overridesList)
        {
            foreach (var pair in overridesList)
            {
                if (pair.Key != null) overrides[pair.Key.name] = pair.Value;
            }
        }
    }

    /// <summary>The state a layer of an Animator is in.</summary>
    public struct AnimatorStateInfo
    {
        internal int nameHash;
        internal int tagHash;
        internal float time;
        internal float stateLength;

        public float normalizedTime => stateLength > 0f ? time / stateLength : 0f;

        public bool IsTag(string tag) => Animator.StringToHash(tag) == tagHash;
    }

    /// <summary>A clip playing in a layer.</summary>
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>
    /// The animator: parameters, the state each layer plays (set by Play, timed by the frame loop's clock),
    /// layer weights and speed are kept. No controller graph runs, so triggers stay set until reset.
    /// </summary>
    public class Animator : Behaviour
    {
        private Dictionary<int, float> floats = new Dictionary<int, float>();
        private Dictionary<int, int> ints = new Dictionary<int, int>();
        private Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private List<string> layerNames = new List<string> { "Base Layer" };
        private Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private Dictionary<int, int> layerStates = new Dictionary<int, int>();
        private Dictionary<int, float> layerStarts = new Dictionary<int, float>();

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>A copy made by Instantiate gets its own parameter and layer tables.</summary>
        internal override void OnCloned()
        {
            floats = new Dictionary<int, float>(floats);
            ints = new Dictionary<int, int>(ints);
            bools = new Dictionary<int, bool>(bools);
            layerNames = new List<string>(layerNames);
            layerWeights = new Dictionary<int, float>(layerWeights);
            layerStates = new Dictionary<int, int>(layerStates);
            layerStarts = new Dictionary<int, float>(layerStarts);
        }

        public bool isInitialized => runtimeAnimatorController != null && gameObject.activeInHierarchy;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (var c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) { floats[id] = value; }

        public void SetInteger(int id, int value) { ints[id] = value; }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;

        public void SetTrigger(string name) => SetBool(name, true);
        public void SetTrigger(int id) => SetBool(id, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public void ResetTrigger(int id) => SetBool(id, false);

        public int GetLayerIndex(string layerName)
        {
            var index = layerNames.IndexOf(layerName);
            if (index < 0)
            {
                layerNames.Add(layerName);
                index = layerNames.Count - 1;
            }
            return index;
        }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var index = layer < 0 ? 0 : layer;
            layerStates[index] = stateNameHash;
            var offset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            layerStarts[index] = Time.time - offset;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            layerStates.TryGetValue(layerIndex, out var state);
            var start = layerStarts.TryGetValue(layerIndex, out var s) ? s : 0f;
            return new AnimatorStateInfo
            {
                nameHash = state,
                tagHash = 0,
                time = (Time.time - start) * speed,
                stateLength = 1f
            };
        }

        /// <summary>A running controller plays a blank clip of the same one-second length as the state.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return isInitialized
                ? new[] { new AnimatorClipInfo { clip = new AnimationClip() } }
                : new AnimatorClipInfo[0];
        }
    }
}
