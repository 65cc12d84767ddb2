// Stand-ins for UnityEngine.UI (Image, Text, Button, Slider, ScrollRect, Toggle) and
// UnityEngine.EventSystems (drag handlers). They hold state; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1f;
        /// <summary>
        /// Empty body: the stub leaves the size as it was, whereas Unity resizes the image to its
        /// sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        float current;

        public float value
        {
            get => current;
            // The stub only clamps, while Unity also raises the slider's value-changed event and
            // can round to whole numbers.
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly System.Collections.Generic.List<Toggle> toggles = new System.Collections.Generic.List<Toggle>();
    }

    /// <summary>Setting isOn raises onValueChanged when the value changes; a toggle turned on turns off the rest of its group.</summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup inGroup;
        bool on;

        public ToggleGroup group
        {
            get => inGroup;
            set
            {
                inGroup?.toggles.Remove(this);
                inGroup = value;
                inGroup?.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && inGroup != null)
                    foreach (Toggle other in inGroup.toggles.ToArray())
                        if (other != this) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }


    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
