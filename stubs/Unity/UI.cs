// Plain stand-in for Unity's UI and events (not Unity): only the members that the app's scripts call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        readonly List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>A listener as a scene holds it: a method of an object, with its arguments.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add((target, method, args));

        public void Invoke()
        {
            foreach (var (target, method, args) in persistent)
                target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
            foreach (var call in listeners.ToArray()) call();
        }

        /// <summary>A copy for an instantiated object, its listeners pointed at the copies.</summary>
        internal T Remap<T>(Dictionary<Object, Object> map) where T : UnityEvent, new()
        {
            var copy = new T();
            foreach (var (target, method, args) in persistent)
                copy.persistent.Add((Swap(target, map), method, args.Select(a => a is Object o ? Swap(o, map) : a).ToArray()));
            return copy;
        }

        static Object Swap(Object o, Dictionary<Object, Object> map) => map.TryGetValue(o, out var n) ? n : o;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
