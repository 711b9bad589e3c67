// Stand-in for Unity's UI components and events: state and callbacks only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEventBase
    {
        protected List<Delegate> calls = new List<Delegate>();

        /// <summary>
        /// This removes every listener, including those the scene builders add; Unity removes only
        /// listeners added from script and keeps the ones set in the scene.
        /// </summary>
        public void RemoveAllListeners() { calls.Clear(); }

        internal UnityEventBase Clone(Func<Delegate, Delegate> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(remap).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text; }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class RawImage : MonoBehaviour { public Texture texture; }

    public class AspectRatioFitter : MonoBehaviour { public float aspectRatio; }

    public class Button : MonoBehaviour { public UnityEvent onClick = new UnityEvent(); }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool value;

        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
