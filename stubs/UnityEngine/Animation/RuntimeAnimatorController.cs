// Stand-in for UnityEngine's RuntimeAnimatorController: an animator controller as plain data the host builds in code (written from the callers).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Parameters, layers, states (length, speed, loop, animation events, objects set active) and
    /// transitions on parameters. Built by the host, read by <see cref="Animator"/>; one controller
    /// may be shared by many animators (it holds no playing state).
    /// <code>
    /// var c = new RuntimeAnimatorController("Toad");
    /// c.Float("JumpStrength").Trigger("WingFlap");
    /// var l = c.AddLayer("Base");
    /// l.AddState("Idle", 1f, loop: true);
    /// l.AddState("Jump", 0.8f).AddEvent(0.5f, "JumpApex").SetActive("Dust", true);
    /// l.AddTransition("Idle", "Jump", 0.1f).When("Jumping", true);
    /// l.AddTransition("Jump", "Idle").When("Jumping", false).ExitTime(0.9f);
    /// l.AddAnyStateTransition("Jump").When("WingFlap");
    /// </code>
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal enum ParamType { Float, Int, Bool, Trigger }

        internal sealed class Param
        {
            public string name;
            public int hash;
            public ParamType type;
            public float defaultValue;   // bool/trigger: 0 or 1; int: the integer value
        }

        internal readonly List<Param> parameters = new List<Param>();
        internal readonly List<Layer> layers = new List<Layer>();
        private Dictionary<int, int> m_ParamIndex;

        public RuntimeAnimatorController(string name)
        {
            this.name = name;
        }

        // ---- parameters (declare with defaults; conditions also declare the names they use) ----

        public RuntimeAnimatorController Bool(string name, bool defaultValue = false) { Declare(name, ParamType.Bool, defaultValue ? 1f : 0f); return this; }
        public RuntimeAnimatorController Bools(params string[] names) { foreach (var n in names) Declare(n, ParamType.Bool, 0f); return this; }
        public RuntimeAnimatorController Float(string name, float defaultValue = 0f) { Declare(name, ParamType.Float, defaultValue); return this; }
        public RuntimeAnimatorController Int(string name, int defaultValue = 0) { Declare(name, ParamType.Int, defaultValue); return this; }
        public RuntimeAnimatorController Trigger(params string[] names) { foreach (var n in names) Declare(n, ParamType.Trigger, 0f); return this; }

        /// <summary>Adds a layer; its index is the order of adding (the first is layer 0).</summary>
        public Layer AddLayer(string name)
        {
            var l = new Layer(this, layers.Count, name);
            layers.Add(l);
            return l;
        }

        /// <summary>The layer at an index, to add to it later.</summary>
        public Layer GetLayer(int index) { return layers[index]; }

        internal void Declare(string name, ParamType type, float defaultValue)
        {
            int h = Animator.StringToHash(name);
            int i = ParamIndex(h);
            if (i >= 0)
            {
                parameters[i].type = type;
                parameters[i].defaultValue = defaultValue;
                return;
            }
            parameters.Add(new Param { name = name, hash = h, type = type, defaultValue = defaultValue });
            m_ParamIndex = null;
        }

        internal void DeclareIfMissing(string name, ParamType type)
        {
            if (ParamIndex(Animator.StringToHash(name)) < 0) Declare(name, type, 0f);
        }

        internal int ParamIndex(int hash)
        {
            if (m_ParamIndex == null)
            {
                m_ParamIndex = new Dictionary<int, int>();
                for (int i = 0; i < parameters.Count; i++) m_ParamIndex[parameters[i].hash] = i;
            }
            return m_ParamIndex.TryGetValue(hash, out int idx) ? idx : -1;
        }

        // ---------------------------------------------------------------------------------------

        public sealed class Layer
        {
            public readonly RuntimeAnimatorController controller;
            public readonly int index;
            public readonly string name;
            internal readonly List<State> states = new List<State>();
            internal readonly List<Transition> transitions = new List<Transition>();
            internal readonly List<Transition> anyStateTransitions = new List<Transition>();
            internal State defaultState;

            internal Layer(RuntimeAnimatorController c, int index, string name)
            {
                controller = c; this.index = index; this.name = name;
            }

            /// <summary>Adds a state; the first state added is the layer's default.
            /// <paramref name="length"/> is the clip length in seconds.</summary>
            public State AddState(string name, float length = 1f, bool loop = false, float speed = 1f)
            {
                var s = new State(this, name, length, loop, speed);
                states.Add(s);
                if (defaultState == null) defaultState = s;
                return s;
            }

            /// <summary>A transition from one state to another; <paramref name="duration"/> in seconds.</summary>
            public Transition AddTransition(string from, string to, float duration = 0.25f)
            {
                var t = new Transition(this, Require(from), Require(to), duration);
                transitions.Add(t);
                return t;
            }

            /// <summary>A transition from any state (checked before the current state's own transitions).</summary>
            public Transition AddAnyStateTransition(string to, float duration = 0.25f)
            {
                var t = new Transition(this, null, Require(to), duration);
                anyStateTransitions.Add(t);
                return t;
            }

            public State Find(string stateName)
            {
                foreach (var s in states) if (s.name == stateName) return s;
                return null;
            }

            internal State FindByHash(int hash)
            {
                foreach (var s in states) if (s.fullPathHash == hash || s.shortNameHash == hash) return s;
                return null;
            }

            private State Require(string stateName)
            {
                return Find(stateName) ?? throw new System.ArgumentException("no state " + stateName + " in layer " + name);
            }
        }

        public sealed class State
        {
            public readonly Layer layer;
            public readonly string name;
            public readonly float length;
            public readonly bool loop;
            public readonly float speed;
            internal readonly int shortNameHash;
            internal readonly int fullPathHash;
            internal readonly List<AnimEvent> events = new List<AnimEvent>();
            internal readonly List<ActiveSet> sets = new List<ActiveSet>();

            internal State(Layer layer, string name, float length, bool loop, float speed)
            {
                this.layer = layer; this.name = name; this.length = length; this.loop = loop; this.speed = speed;
                shortNameHash = Animator.StringToHash(name);
                fullPathHash = Animator.StringToHash(layer.name + "." + name);
            }

            /// <summary>An animation event: when playback passes <paramref name="normalizedTime"/> (0..1, every loop),
            /// <paramref name="method"/> is sent with SendMessage to the Animator's GameObject, with <paramref name="argument"/>
            /// (a string, int, float or Object) if it is not null.</summary>
            public State AddEvent(float normalizedTime, string method, object argument = null)
            {
                events.Add(new AnimEvent { time = normalizedTime, method = method, argument = argument });
                return this;
            }

            /// <summary>When the state is entered, the object at <paramref name="path"/> (names separated by '/',
            /// relative to the Animator's object; "" is that object) is set active or inactive, as a clip would.</summary>
            public State SetActive(string path, bool active = true)
            {
                sets.Add(new ActiveSet { path = path ?? "", active = active });
                return this;
            }
        }

        internal sealed class AnimEvent
        {
            public float time;
            public string method;
            public object argument;
        }

        internal sealed class ActiveSet
        {
            public string path;
            public bool active;
        }

        // A bool or trigger that must be set (or, for a bool, clear).
        internal sealed class Condition
        {
            public int paramHash;
            public bool isSet;
        }

        public sealed class Transition
        {
            public readonly Layer layer;
            internal readonly State from;      // null: from any state
            internal readonly State to;
            internal readonly float duration;
            internal readonly List<Condition> conditions = new List<Condition>();
            internal bool hasExitTime;
            internal float exitTime;

            internal Transition(Layer layer, State from, State to, float duration)
            {
                this.layer = layer; this.from = from; this.to = to; this.duration = duration;
            }

            /// <summary>If (value true) / IfNot (false) on a bool; an undeclared name is declared as a bool.</summary>
            public Transition When(string parameter, bool value)
            {
                layer.controller.DeclareIfMissing(parameter, ParamType.Bool);
                return Add(parameter, value);
            }

            /// <summary>If on a trigger (consumed when the transition is taken); an undeclared name is declared as a trigger.</summary>
            public Transition When(string trigger)
            {
                layer.controller.DeclareIfMissing(trigger, ParamType.Trigger);
                return Add(trigger, true);
            }

            /// <summary>The transition may start only once the source state's normalized time reaches
            /// <paramref name="normalizedTime"/> (for a looping state and a value below 1: each loop as it passes that point).</summary>
            public Transition ExitTime(float normalizedTime)
            {
                hasExitTime = true;
                exitTime = normalizedTime;
                return this;
            }

            private Transition Add(string parameter, bool isSet)
            {
                conditions.Add(new Condition { paramHash = Animator.StringToHash(parameter), isSet = isSet });
                return this;
            }
        }
    }
}
