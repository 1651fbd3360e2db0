// Stand-in for Unity's UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, Slider, ScrollRect, GridLayoutGroup.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        public float value
        {
            get => m_Value;
            set
            {
                // The value is always clamped to 0..1 because this Slider has no minValue or
                // maxValue; Unity clamps to those bounds.
                float v = Mathf.Clamp01(value);
                if (v == m_Value)
                    return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// Setting it moves no content, unlike Unity.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
        }

        public enum Axis
        {
            Horizontal,
        }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
        public TextAnchor childAlignment;
        public Axis startAxis;

        /// <summary>
        /// Layout runs every frame in Update, rows start at the top edge, and no padding or
        /// vertical alignment is applied; Unity lays out on layout rebuilds and applies both.
        /// </summary>
        void Update()
        {
            List<RectTransform> items = new List<RectTransform>();
            foreach (Transform t in transform)
            {
                if (t.gameObject.activeSelf)
                    items.Add((RectTransform)t);
            }
            if (items.Count == 0)
                return;
            Rect r = ((RectTransform)transform).rect;
            Vector2 step = cellSize + spacing;
            int n = items.Count;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : Math.Max(1, (int)((r.width + spacing.x) / step.x));
            columns = Math.Max(1, Math.Min(columns, n));
            float w = columns * step.x - spacing.x;
            float left = r.xMin + (r.width - w) * (int)childAlignment / 2f;
            for (int i = 0; i < n; i++)
            {
                int col = i % columns;
                int row = i / columns;
                items[i].sizeDelta = cellSize;
                Vector3 p = items[i].localPosition;
                items[i].localPosition = new Vector3(left + col * step.x + cellSize.x / 2, r.yMax - row * step.y - cellSize.y / 2, p.z);
            }
        }
    }
}
