/*
 * Stand-in for the engine's UI: events (UnityEvent, UnityAction), pointer data and drag handlers,
 * canvases and the widgets the scripts use. Widgets hold their values; a button's click calls its
 * listeners, a toggle turned on turns the others of its group off. Nothing is laid out or drawn.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Instantiate copies the listeners whose target is an Object; the rest (lambdas) are not serialized.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] internal List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public float scaleFactor { get { return 1f; } }
    }

    public sealed class CanvasGroup : Component
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        /// <summary>Sizes the rect to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            if (m_Sprite != null)
                ((RectTransform)transform).sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        internal bool Usable() { return interactable && enabled && gameObject.activeInHierarchy; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>Calls the listeners when the button is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Usable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_IsOn && value != null)
                    value.TurnOn(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                m_IsOn = value;
                if (value && m_Group != null)
                    m_Group.TurnOn(this);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal void TurnOn(Toggle on)
        {
            foreach (var t in FindObjectsOfType<Toggle>())
                if (t != on && t.group == this && t.isOn)
                    t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Inertia = true;

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing;
        [SerializeField] int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value; } }
    }
}
