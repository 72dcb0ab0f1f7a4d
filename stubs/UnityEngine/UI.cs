// Plain stand-in of Unity's UI (UnityEngine.UI, RectTransform, UnityEvent): components that hold the
// texts, images, sizes and click listeners that the scripts set; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
        /// <summary>
        /// Only the size along the edge's axis is set here; the inset and the anchoring to the
        /// parent's edge, which Unity also applies, are ignored.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            if (edge == Edge.Top || edge == Edge.Bottom) sizeDelta.y = size;
            else sizeDelta.x = size;
        }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        // Host side: a listener set in the inspector, kept by Instantiate with its target remapped.
        public void AddPersistentListener(Object target, string methodName, params object[] args) =>
            persistent.Add((target, methodName, args));

        public void Invoke()
        {
            foreach (var p in persistent.ToList())
                if (p.target != null) Engine.Send(p.target, p.method, p.args);
            foreach (UnityAction call in listeners.ToList())
            {
                try { call(); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => ((Object)remap(p.target), p.method, p.args)).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
        public float spacing;
    }
}
