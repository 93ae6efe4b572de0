// Stand-in for UnityEngine.UI.Slider: a value kept within minValue..maxValue; a change of value
// invokes onValueChanged with the new value. Pressed and dragged, the value follows the pointer's
// place along the slider's width.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IFrameWork
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float min;
        float max = 1f;
        float current;
        bool pressed;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(current);
            }
        }

        public virtual float value
        {
            get { return current; }
            set { Set(value); }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            pressed = IsInteractable();
            Follow(eventData.position);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            Follow(eventData.position);
            pressed = false;
        }

        void IFrameWork.FrameWork()
        {
            if (Input.GetMouseButton(0))
            {
                Follow(Input.mousePosition);
            }
        }

        // The value at the pointer's place from the left edge (minValue) to the right (maxValue).
        void Follow(Vector2 screenPoint)
        {
            RectTransform rect = transform as RectTransform;
            Vector2 local;
            if (pressed && RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out local) && rect.RectSize.x > 0f)
            {
                Set(min + (max - min) * (local.x - rect.RectMin.x) / rect.RectSize.x);
            }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, min, max);
            if (v == current)
            {
                return;
            }
            current = v;
            onValueChanged.Invoke(v);
        }
    }
}
