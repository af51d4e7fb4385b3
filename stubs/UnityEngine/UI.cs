// Stand-in for the Unity engine's UI (com.unity.ugui: UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// CanvasGroup, Canvas), written for this project from how its scripts call it; not Unity's code.
// UI parts hold values and colours; events really call their listeners. Host helper: Button.Press().
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float alphaValue = 1;
        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener set in the scene (the Inspector's part): a method named on an object. Cloning
    /// points the target at the clone's own part. With dynamic set, the event's value is passed.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object[] arguments;
        public bool dynamic;
    }

    /// <summary>Scene listeners first, then listeners added by scripts. Listeners added by scripts are not
    /// copied by Instantiate, and RemoveAllListeners leaves the scene's listeners alone.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Host: wires a scene listener calling target.methodName(arguments).</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments ?? new object[0] });

        public abstract void RemoveAllListeners();

        protected void InvokePersistent(object value)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                object[] args = call.dynamic ? new[] { value } : call.arguments;
                if (!Engine.Send(call.target, call.methodName, args))
                    Debug.LogWarning("UnityEvent: no method " + call.methodName + " with " + args.Length + " argument(s) on " + call.target.GetType().Name);
            }
        }

        protected void AddDynamic(Object target, string methodName) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = new object[0], dynamic = true });

        protected static bool Allowed(Delegate d) => !(d.Target is Object o) || o;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public override void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in calls.ToArray()) if (Allowed(call)) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public override void RemoveAllListeners() => calls.Clear();
        /// <summary>Host: wires a scene listener target.methodName(value) that receives the event's value.</summary>
        public void AddDynamicPersistentListener(Object target, string methodName) => AddDynamic(target, methodName);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in calls.ToArray()) if (Allowed(call)) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class BaseEventData { }

    public class EventTrigger : Behaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Raise(EventTriggerType type)
        {
            if (!enabled) return;
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == type) entry.callback.Invoke(new BaseEventData());
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>Whether a pointer reaches this object: it is active, and no enabled CanvasGroup above
        /// blocks raycasts and no Canvas above is disabled.</summary>
        internal bool Reachable()
        {
            if (!gameObject.activeInHierarchy) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>()) if (g.enabled && !g.blocksRaycasts) return false;
                foreach (Canvas c in t.gameObject.GetComponents<Canvas>()) if (!c.enabled) return false;
            }
            return true;
        }

        /// <summary>Interactable itself and under no enabled CanvasGroup that is not.</summary>
        internal bool Interactable()
        {
            if (!enabled || !interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>Host: a click on this button's object. The object's EventTriggers get PointerDown, PointerUp
        /// and PointerClick (in component order); onClick is invoked only when the button is active, enabled
        /// and interactable. A listener's exception is logged. Returns whether onClick was invoked.</summary>
        public bool Press()
        {
            if (!Reachable()) return false;
            bool clicked = false;
            foreach (EventTriggerType phase in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick })
                foreach (Component c in gameObject.GetComponents<Component>())
                {
                    try
                    {
                        if (c is EventTrigger trigger) trigger.Raise(phase);
                        else if (c is Button b && phase == EventTriggerType.PointerClick && b.Interactable()) { clicked |= b == this; b.onClick.Invoke(); }
                    }
                    catch (Exception e) { Debug.LogException(e); }
                }
            return clicked;
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0;
        public float maxValue = 1;
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Clamped to minValue..maxValue; a real change raises onValueChanged.</summary>
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>A real change raises onValueChanged.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (value == on) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
