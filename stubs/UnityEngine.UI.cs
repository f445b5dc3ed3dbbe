// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// Text, Image, Button, Slider keep their values and call their listeners; renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Clone();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
        internal override UnityEventBase Clone() { var e = (UnityEvent)MemberwiseClone(); e.calls = new List<UnityAction>(calls); return e; }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
        internal override UnityEventBase Clone() { var e = (UnityEvent<T0>)MemberwiseClone(); e.calls = new List<UnityAction<T0>>(calls); return e; }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly EventSystem fallback = new EventSystem();
        public static EventSystem current
        {
            // When no EventSystem object is found, this stub returns one shared fallback instance,
            // unlike Unity, where current is null when no event system is active.
            get => (EventSystem)Engine.FindObjectOfType(typeof(EventSystem)) ?? fallback;
            // This stub ignores anything assigned here, whereas in Unity setting current changes
            // which event system is active.
            set { }
        }
        // Whether the touch is over UI is the host's say (Host.PointerOverUI, false by default).
        public bool IsPointerOverGameObject(int pointerId) => Host.PointerOverUI;
    }

    public class PointerEventData { }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get => value; set => this.value = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Filled = 3 }
        public enum FillMethod { Vertical = 1 }
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // value stays within 0..1 (Unity's default minValue..maxValue).
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float v, min, max = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public bool wholeNumbers { get; set; }
        public float value
        {
            get => v;
            set
            {
                float n = Mathf.Clamp(value, min, max);
                if (wholeNumbers) n = Mathf.Round(n);
                if (n == v) return;
                v = n;
                onValueChanged.Invoke(n);
            }
        }
    }
}
