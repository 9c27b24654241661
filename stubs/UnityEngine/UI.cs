// Stands in for Unity's UI, events and event system: texts, images, buttons and pointer events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public int fontSize = 14;

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value;
                // Each change of text is also written to the engine's report log; Unity's Text
                // does not log.
                Engine.Report("text " + Engine.Label(gameObject) + ": " + value);
            }
        }

        // A plain font: every character is 0.6 of the font size wide, every line 1.2 high.
        public float preferredWidth { get { return m_Text.Split('\n').Max(l => l.Length) * fontSize * 0.6f; } }
        public float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * 1.2f; } }
    }

    public class Image : Graphic { }

    // Sizes its object to the preferred size of the text on it.
    public class ContentSizeFitter : Behaviour
    {
        void Update()
        {
            Text text = GetComponent<Text>();
            if (text) text.rectTransform.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
        }
    }

    public class Button : Behaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// The click always fires onClick; Unity's Button fires it only for the left button while
        /// active and interactable, and its enter and exit handlers change its highlight, unlike
        /// these empty ones.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
        public void OnPointerEnter(PointerEventData eventData) { }
        public void OnPointerExit(PointerEventData eventData) { }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventSystem : Behaviour
    {
        public static EventSystem current;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);

        // Calls the handler on each of the object's components that implements it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            // Disabled components are called too; Unity's ExecuteEvents skips behaviours that are
            // not active and enabled.
            List<T> handlers = target.components.OfType<T>().ToList();
            foreach (T handler in handlers) functor(handler, eventData);
            return handlers.Count > 0;
        }
    }
}
