// Stand-in for the Unity engine (UnityEngine.Animator and its controllers, clips and state info): plays a controller's states, transitions on its parameters and end events; no motion.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>An animation clip; a blank one lasts one second at 60 frames a second.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
    }

    /// <summary>
    /// A controller asset an Animator runs: layers of states and the transitions between them. A blank one has no layers;
    /// a placeholder one is read from its plain data form by <see cref="FromJson"/>.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal ControllerLayer[] layers = new ControllerLayer[0];

        internal virtual ControllerLayer[] Layers => layers;

        internal AnimationClip[] Clips => Layers.SelectMany(l => l.states).Select(s => new AnimationClip { name = s.name, length = s.length }).ToArray();

        /// <summary>
        /// Reads a controller from its plain data form, a JSON object:
        /// <code>{ "layers": [ { "name": "Base Layer",
        ///     "states": [ { "name": "Idle", "tag": "", "length": 1, "endEvents": [ "MethodName" ] } ],
        ///     "transitions": [ { "from": "Idle", "to": "Open", "ifTrue": [ "param" ], "ifFalse": [ "other" ] } ] } ] }</code>
        /// Layers are indexed in their order; a layer starts in its first state. Each frame a playing layer takes the first
        /// transition from its state (or from any state, when "from" is left out) whose bool or trigger parameters in "ifTrue"
        /// are set and those in "ifFalse" are not; one with no parameter waits until the state's clip has played its length
        /// (seconds, 1 when left out). When a state's clip reaches its length, each name in "endEvents" calls the method of that
        /// name on the components of the animator's object, as the engine's animation events do.
        /// </summary>
        public static RuntimeAnimatorController FromJson(string json)
        {
            var data = JsonConvert.DeserializeObject<Dictionary<string, ControllerLayer[]>>(json);
            return new RuntimeAnimatorController { layers = data.TryGetValue("layers", out var layers) ? layers : new ControllerLayer[0] };
        }
    }

    /// <summary>A layer of a controller's data form.</summary>
    internal class ControllerLayer
    {
        public string name;
        public ControllerState[] states = new ControllerState[0];
        public ControllerTransition[] transitions = new ControllerTransition[0];
    }

    /// <summary>A state of a controller's data form, with its clip's length and end events.</summary>
    internal class ControllerState
    {
        public string name;
        public string tag = string.Empty;
        public float length = 1f;
        public string[] endEvents = new string[0];
    }

    /// <summary>A transition of a controller's data form.</summary>
    internal class ControllerTransition
    {
        public string from;
        public string to;
        public string[] ifTrue = new string[0];
        public string[] ifFalse = new string[0];
    }

    /// <summary>A controller that swaps the clips of another one by clip name; the overrides set are kept.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController;

        internal override ControllerLayer[] Layers => runtimeAnimatorController == null ? new ControllerLayer[0] : runtimeAnimatorController.Layers;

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
    /// The animator: parameters, layer weights and speed are kept. Each frame the frame loop plays its controller's layers
    /// (see <see cref="RuntimeAnimatorController.FromJson"/>): clip time, transitions on the parameters, end events. Play
    /// sets a layer's state; without a controller a layer only keeps the state played and its time.
    /// </summary>
    public class Animator : Behaviour
    {
        private Dictionary<int, float> floats = new Dictionary<int, float>();
        private Dictionary<int, int> ints = new Dictionary<int, int>();
        private Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private HashSet<int> triggers = new HashSet<int>();
        private List<string> layerNames = new List<string> { "Base Layer" };
        private Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private Dictionary<int, LayerPlay> playing = new Dictionary<int, LayerPlay>();
        private RuntimeAnimatorController controller;

        public float speed = 1f;

        /// <summary>The state a layer plays and how long it has played.</summary>
        private class LayerPlay
        {
            public int nameHash;
            public ControllerState state;
            public float time;
        }

        /// <summary>A copy made by Instantiate gets its own parameter and layer tables.</summary>
        internal override void OnCloned()
        {
            floats = new Dictionary<int, float>(floats);
            ints = new Dictionary<int, int>(ints);
            bools = new Dictionary<int, bool>(bools);
            triggers = new HashSet<int>(triggers);
            layerNames = new List<string>(layerNames);
            layerWeights = new Dictionary<int, float>(layerWeights);
            playing = new Dictionary<int, LayerPlay>();
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                playing.Clear();
            }
        }

        public bool isInitialized => runtimeAnimatorController != null && gameObject.activeInHierarchy;

        private ControllerLayer[] Layers => controller == null ? new ControllerLayer[0] : controller.Layers;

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

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) { SetBool(id, true); triggers.Add(id); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) { SetBool(id, false); triggers.Remove(id); }

        public int GetLayerIndex(string layerName)
        {
            if (controller != null)
            {
                return Array.FindIndex(Layers, l => l.name == layerName);
            }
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
            var layers = Layers;
            var index = layer >= 0 ? layer : Math.Max(0, Array.FindIndex(layers, l => l.states.Any(s => StringToHash(s.name) == stateNameHash)));
            var state = index < layers.Length ? layers[index].states.FirstOrDefault(s => StringToHash(s.name) == stateNameHash) : null;
            var play = new LayerPlay { nameHash = stateNameHash, state = state };
            play.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * (state?.length ?? 1f);
            playing[index] = play;
        }

        private LayerPlay Playing(int layerIndex)
        {
            if (!playing.TryGetValue(layerIndex, out var play))
            {
                var layers = Layers;
                var state = layerIndex >= 0 && layerIndex < layers.Length ? layers[layerIndex].states.FirstOrDefault() : null;
                play = new LayerPlay { nameHash = state == null ? 0 : StringToHash(state.name), state = state };
                playing[layerIndex] = play;
            }
            return play;
        }

        /// <summary>One frame of the controller, run by the frame loop for an enabled animator of an active object.</summary>
        internal void Step(float deltaTime)
        {
            foreach (var index in playing.Keys.ToArray())
            {
                if (index >= Layers.Length)
                {
                    playing[index].time += deltaTime * speed;
                }
            }
            var layers = Layers;
            for (var i = 0; i < layers.Length; i++)
            {
                var play = Playing(i);
                var before = play.time;
                play.time += deltaTime * speed;
                var state = play.state;
                if (state != null && before < state.length && play.time >= state.length)
                {
                    foreach (var method in state.endEvents)
                    {
                        foreach (var component in gameObject.GetComponents<MonoBehaviour>())
                        {
                            FrameLoop.CallMessage(component, method, null);
                        }
                    }
                }
                var next = layers[i].transitions.FirstOrDefault(t => (t.from == null ? t.to != state?.name : t.from == state?.name)
                    && t.ifTrue.All(GetBool) && !t.ifFalse.Any(GetBool)
                    && (t.ifTrue.Length + t.ifFalse.Length > 0 || (state != null && play.time >= state.length)));
                if (next != null && ReferenceEquals(play, Playing(i)))
                {
                    // A transition consumes the triggers it took, as the engine's do.
                    foreach (var parameter in next.ifTrue)
                    {
                        if (triggers.Remove(StringToHash(parameter)))
                        {
                            SetBool(parameter, false);
                        }
                    }
                    var target = layers[i].states.FirstOrDefault(s => s.name == next.to);
                    playing[i] = new LayerPlay { nameHash = StringToHash(next.to), state = target };
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var play = Playing(layerIndex);
            return new AnimatorStateInfo
            {
                nameHash = play.nameHash,
                tagHash = play.state == null ? 0 : StringToHash(play.state.tag),
                time = play.time,
                stateLength = play.state?.length ?? 1f
            };
        }

        /// <summary>A running controller plays the clip of its state: a blank one of the state's length.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return isInitialized
                ? new[] { new AnimatorClipInfo { clip = new AnimationClip { length = Playing(layerIndex).state?.length ?? 1f } } }
                : new AnimatorClipInfo[0];
        }
    }
}
