// Stand-in for the Unity engine's Animator and state machine behaviours, written for this project from
// how its scripts call them; not Unity's code. Nothing is drawn: an AnimatorController that the host
// builds gives states (length, loop, behaviours), transitions and animation events, and the Animator
// runs them by the clock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => stateName != null && stateName == name;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        internal StateMachineBehaviour Copy() => (StateMachineBehaviour)MemberwiseClone();
    }

    /// <summary>
    /// The host's controller asset. The first state added is the default one. A transition's condition is a
    /// bool parameter ("isWalk"), its negation ("!isWalk"), a trigger ("isHit", consumed when taken), several
    /// of these joined by '&amp;', or null for the end of the state. From "*" means from any other state.
    /// </summary>
    public class AnimatorController : Object
    {
        internal class State
        {
            public string name;
            public float length;
            public bool loop;
            public StateMachineBehaviour[] behaviours;
            public readonly List<(float time, string method, object[] args)> events = new List<(float, string, object[])>();
        }
        internal class Transition
        {
            public string from, to;
            public string[] conditions;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        public AnimatorController(string name = "AnimatorController") => this.name = name;

        public AnimatorController AddState(string name, float length, bool loop, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, length = length, loop = loop, behaviours = behaviours ?? new StateMachineBehaviour[0] });
            return this;
        }

        /// <summary>An animation event: at this time (seconds) into the state, the method is called on the animator's object.</summary>
        public AnimatorController AddEvent(string state, float time, string method)
        {
            Find(state).events.Add((time, method, new object[0]));
            return this;
        }

        /// <summary>An animation event with a float parameter.</summary>
        public AnimatorController AddEvent(string state, float time, string method, float parameter)
        {
            Find(state).events.Add((time, method, new object[] { parameter }));
            return this;
        }

        public AnimatorController AddTransition(string from, string to, string condition)
        {
            if (from != "*") Find(from);
            Find(to);
            string[] conditions = string.IsNullOrEmpty(condition) ? null
                : condition.Split('&').Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
            transitions.Add(new Transition { from = from, to = to, conditions = conditions });
            return this;
        }

        internal State Find(string name) =>
            states.FirstOrDefault(s => s.name == name) ?? throw new ArgumentException("No state named " + name + " in " + this.name);
    }

    public class Animator : Behaviour
    {
        // Runtime state lives in a holder that a clone makes afresh, as a new instance starts over.
        sealed class Run
        {
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly HashSet<string> triggers = new HashSet<string>();
            public readonly Dictionary<AnimatorController.State, StateMachineBehaviour[]> behaviours =
                new Dictionary<AnimatorController.State, StateMachineBehaviour[]>();
            public AnimatorController controller;
            public AnimatorController.State current;
            public float time;      // in the state, unwrapped (loops add up)
            public int lastStep;
        }
        readonly Run run = new Run();
        static int steps;

        /// <summary>The controller the host assigns (the asset's part).</summary>
        public AnimatorController controller { get; set; }
        public float speed { get; set; } = 1;

        public void SetBool(string name, bool value) => run.bools[name] = value;
        public bool GetBool(string name) => run.bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => run.triggers.Add(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info();

        AnimatorStateInfo Info()
        {
            var s = run.current;
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { stateName = s.name, length = s.length, normalizedTime = s.length > 0 ? run.time / s.length : 1 };
        }

        StateMachineBehaviour[] Behaviours(AnimatorController.State s)
        {
            if (!run.behaviours.TryGetValue(s, out var list))
                run.behaviours[s] = list = s.behaviours.Where(b => b != null).Select(b => b.Copy()).ToArray();
            return list;
        }

        bool Alive => !destroyed && enabled && gameObject.Live;

        void Enter(AnimatorController.State s)
        {
            run.current = s;
            run.time = 0;
            foreach (var b in Behaviours(s))
            {
                if (!Alive || run.current != s) return;
                Call(() => b.OnStateEnter(this, Info(), 0));
            }
        }

        void Exit(AnimatorController.State s)
        {
            foreach (var b in Behaviours(s))
            {
                if (!Alive) return;
                Call(() => b.OnStateExit(this, Info(), 0));
            }
        }

        static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>One frame of every running animator: state time, events, OnStateUpdate, then one transition.</summary>
        internal static void StepAll(float dt)
        {
            steps++;
            foreach (Animator a in Engine.Live<Animator>().ToList())
                if (a.Alive && a.controller != null && a.controller.states.Count > 0) a.Step(dt);
        }

        void Step(float dt)
        {
            // Switched off and on again (or given another controller): it starts over from the default state.
            if (run.controller != controller || run.lastStep != steps - 1)
            {
                if (run.controller != controller) run.behaviours.Clear();
                run.controller = controller;
                run.current = null;
            }
            run.lastStep = steps;
            if (run.current == null) Enter(controller.states[0]);
            if (!Alive || run.current == null) return;

            AnimatorController.State state = run.current;
            float from = run.time, to = from + Math.Max(0, dt * speed);
            run.time = to;
            FireEvents(state, from, to);
            if (!Alive || run.current != state) return;

            foreach (var b in Behaviours(state))
            {
                Call(() => b.OnStateUpdate(this, Info(), 0));
                if (!Alive || run.current != state) return;
            }

            foreach (var t in controller.transitions)
            {
                bool fromHere = t.from == "*" ? t.to != state.name : t.from == state.name;
                if (!fromHere || !Ready(t, state)) continue;
                if (t.conditions != null)
                    foreach (string c in t.conditions) run.triggers.Remove(c);
                Exit(state);
                if (!Alive) return;
                Enter(controller.Find(t.to));
                return;
            }
        }

        bool Ready(AnimatorController.Transition t, AnimatorController.State state)
        {
            if (t.conditions == null) return run.time >= state.length;
            foreach (string c in t.conditions)
            {
                bool ok = c.StartsWith("!") ? !GetBool(c.Substring(1)) : GetBool(c) || run.triggers.Contains(c);
                if (!ok) return false;
            }
            return true;
        }

        // Events whose time falls in [from, to); a looping state wraps, so its events come again each loop.
        void FireEvents(AnimatorController.State state, float from, float to)
        {
            if (state.events.Count == 0 || to <= from) return;
            float length = state.length;
            if (!state.loop || length <= 0)
            {
                foreach (var e in state.events)
                    if (e.time >= from && e.time < to) Fire(e.method, e.args);
                return;
            }
            int loop = (int)Math.Floor(from / length);
            float start = from - loop * length;
            float end = to - loop * length;
            while (Alive && run.current == state)
            {
                foreach (var e in state.events)
                    if (e.time >= start && e.time < Math.Min(end, length)) Fire(e.method, e.args);
                if (end <= length) return;
                start = 0;
                end -= length;
            }
        }

        void Fire(string method, object[] args)
        {
            if (!Alive) return;
            bool received = false;
            foreach (Component c in gameObject.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    received |= Engine.Send(mb, method, args) || args.Length > 0 && Engine.Send(mb, method);
            if (!received) Debug.LogError("AnimationEvent '" + method + "' on animator " + name + " has no receiver!");
        }
    }
}
