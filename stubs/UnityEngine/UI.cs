// Stand-in for Unity UI, TextMesh Pro, the EventSystem and UnityEvents: plain stores; a button's
// onClick or an input field's onValueChanged runs its listeners when invoked.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>
        /// The event system passed in is ignored here, while Unity's event data keeps a reference
        /// to it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position;
        public Vector2 delta;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject firstSelectedGameObject;

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// This only stores the object, while Unity also sends deselect and select events to the
        /// old and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void OnEnable() => current = this;
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent { }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// Plain fields: Unity's Toggle.isOn, Slider.value and Scrollbar.value are properties that
        /// raise onValueChanged when set, and the slider and scrollbar values are clamped to their
        /// ranges; neither happens here.
        /// </summary>
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    /// <summary>Dragging moves content by the pointer's delta.</summary>
    public class ScrollRect : MonoBehaviour, EventSystems.IBeginDragHandler, EventSystems.IDragHandler, EventSystems.IEndDragHandler
    {
        public Transform content;

        public virtual void OnBeginDrag(EventSystems.PointerEventData eventData) { }

        public virtual void OnDrag(EventSystems.PointerEventData eventData)
        {
            if (content != null) content.localPosition += (Vector3)eventData.delta;
        }

        public virtual void OnEndDrag(EventSystems.PointerEventData eventData) { }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        string value = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Setting a new value raises onValueChanged.</summary>
        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        public class OnChangeEvent : UnityEngine.Events.UnityEvent<string> { }
    }
}
