// A stand-in for the Unity engine: the UI components the scripts use, holding their values; the
// layout measure is a plain one.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct TextGenerationSettings
    {
        public TextAnchor textAnchor;
        public float scaleFactor;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public Font font = new Font();
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10, resizeTextMaxSize = 40;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            // The extents argument is ignored, and only the anchor and a scale factor of 1 are set
            // here, while Unity fills the settings from the Text's font, size, extents and other
            // fields.
            return new TextGenerationSettings { textAnchor = alignment, scaleFactor = 1 };
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true, horizontal = true, vertical = true;
        public RectTransform content;
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
    }

    public class RectMask2D : Behaviour { }

    /// <summary> A plain measure of the Text on the object: characters × fontSize / 2 wide, lines × fontSize × lineSpacing high. </summary>
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            var text = rect.GetComponent<Text>();
            int longest = 0;
            foreach (string line in text.text.Split('\n')) longest = Math.Max(longest, line.Length);
            return longest * text.fontSize / 2f;
        }

        /// <summary> A wrapping text counts the lines it wraps into at the rect's width. </summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            var text = rect.GetComponent<Text>();
            int lines = 0;
            foreach (string line in text.text.Split('\n'))
            {
                float width = line.Length * text.fontSize / 2f;
                bool wraps = text.horizontalOverflow == HorizontalWrapMode.Wrap && rect.sizeDelta.x > 0;
                lines += wraps ? Math.Max(1, (int)Math.Ceiling(width / rect.sizeDelta.x)) : 1;
            }
            return lines * text.fontSize * text.lineSpacing;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}
