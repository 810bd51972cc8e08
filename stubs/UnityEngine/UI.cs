// Stand-in for the Unity engine (not Unity's code): UGUI widgets, their events and the event system's selection.
// Nothing is drawn; the widgets hold the state that the game reads and writes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Holds the object that was last clicked (the host selects it before it invokes the click).</summary>
    public class EventSystem
    {
        public static EventSystem current { get; set; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine
{
    public struct UIVertex { }

    /// <summary>Lines and vertices of a text, computed from the text with its rich-text tags left out.</summary>
    public class TextGenerator
    {
        private readonly string plain;

        internal TextGenerator(string text) { plain = Regex.Replace(text ?? string.Empty, "<[^<>]+>", string.Empty); }

        public int lineCount { get { return plain.Length == 0 ? 0 : plain.TrimEnd('\n').Split('\n').Length; } }

        /// <summary>Four vertices for every visible character.</summary>
        public IList<UIVertex> verts { get { return new UIVertex[4 * plain.Count(c => !char.IsWhiteSpace(c))]; } }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = string.Empty;

        public TextGenerator cachedTextGenerator { get { return new TextGenerator(text); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1;
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;

        public void ActivateInputField() { EventSystems.EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(1080, 1920);
    }
}
