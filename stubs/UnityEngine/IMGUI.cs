// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle...). Nothing is rendered:
// each frame records what was drawn, in order, one line per horizontal group, so the host can
// print the screen; the host's clicks, slider values and typing reach the controls on the next
// frame, and the mouse rests on the control the host hovers.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static readonly List<string> Current = new();
        private static readonly List<string> Row = new();
        private static int _rowDepth;
        private static int _sliders;
        private static string _click;
        private static int _clickNth;
        private static int? _slide;
        private static float _slideValue;
        private static string _typed;
        private static string _hover;
        private static int _hoverNth;
        private static int _hoverSeen;
        private static int _controls;
        private static Vector2 _mouse = new(-1f, -1f);

        /// <summary>Unscaled until a caller scales it, as in Unity.</summary>
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, 1f));

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin { get; } = new();

        /// <summary>Host side: what the last frame drew, one line per row.</summary>
        public static IReadOnlyList<string> Drawn { get; private set; } = new List<string>();

        /// <summary>Host side: the click that found no control on the last frame, or null.</summary>
        public static string Missed { get; private set; }

        /// <summary>Host side: the hover that found no control on the last frame, or null.</summary>
        public static string HoverMissed { get; private set; }

        /// <summary>The rect of the last button or toggle drawn; see <see cref="GUILayoutUtility.GetLastRect"/>.</summary>
        internal static Rect LastRect { get; private set; }

        /// <summary>The mouse as Unity hands it: in the GUI's local units under <see cref="matrix"/>.</summary>
        internal static Vector2 MousePosition => new(_mouse.x / matrix.scale.x, _mouse.y / matrix.scale.y);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            func(id);
            return clientRect;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DragWindow(Rect position)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style) => Record(text);

        /// <summary>Host side: clicks the nth button or toggle whose text is this, on the next frame.</summary>
        public static void ClickNext(string text, int nth = 1)
        {
            _click = text;
            _clickNth = nth;
        }

        /// <summary>Host side: from the next frame on, the mouse rests on the nth button or toggle whose text is this.</summary>
        public static void HoverNext(string text, int nth = 1)
        {
            _hover = text;
            _hoverNth = nth;
        }

        /// <summary>Host side: the nth slider (from 1, in drawing order) returns this value next frame.</summary>
        public static void SlideNext(int nth, float value)
        {
            _slide = nth;
            _slideValue = value;
        }

        /// <summary>Host side: the text field holds this text on the next frame.</summary>
        public static void TypeNext(string text) => _typed = text;

        internal static void BeginFrame()
        {
            Current.Clear();
            _sliders = 0;
            _hoverSeen = 0;
            _controls = 0;
        }

        internal static void EndFrame()
        {
            Drawn = Current.ToArray();
            Missed = _click;
            HoverMissed = _hoverSeen < _hoverNth ? _hover : null;
            _click = null;
            _slide = null;
            _typed = null;
        }

        internal static void Record(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            if (_rowDepth > 0)
            {
                Row.Add(text);
            }
            else
            {
                Current.Add(text);
            }
        }

        internal static void BeginRow() => _rowDepth++;

        internal static void EndRow()
        {
            if (--_rowDepth == 0 && Row.Count > 0)
            {
                Current.Add(string.Join("   ", Row));
                Row.Clear();
            }
        }

        /// <summary>
        /// True once, for the control the host clicked; rich-text tags and a leading dot are ignored.
        /// Buttons and toggles are laid out one under another in local units, and the mouse rests,
        /// in screen pixels, on the middle of the hovered one, so a hit-test holds at any GUI scale.
        /// </summary>
        internal static bool Clicked(string text)
        {
            LastRect = new Rect(0f, _controls++ * 20f, 200f, 20f);
            if (Reads(text, _hover) && ++_hoverSeen == _hoverNth)
            {
                _mouse = new Vector2(100f * matrix.scale.x, (LastRect.y + 10f) * matrix.scale.y);
            }

            if (!Reads(text, _click) || --_clickNth > 0)
            {
                return false;
            }

            _click = null;
            return true;
        }

        internal static float Slider(float value)
        {
            _sliders++;
            var result = _slide == _sliders ? _slideValue : value;
            Record($"<slider {_sliders}: {result:0.##}>");
            return result;
        }

        internal static string TextField(string text)
        {
            var result = _typed ?? text;
            Record($"[{result}_]");
            return result;
        }

        private static bool Reads(string text, string wanted) => wanted != null && (Plain(text) == wanted || Plain(text).TrimStart('●', ' ') == wanted);

        internal static string Plain(string text) => Regex.Replace(text, "<[^>]+>", string.Empty);
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Record(GUI.Plain(text));

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => Button(new GUIContent(text), style, options);

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Record($"[{GUI.Plain(content.text)}]");
            return GUI.Clicked(content.text);
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Record($"[{(value ? "x" : " ")}] {text}");
            return GUI.Clicked(text) ? !value : value;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => GUI.Slider(value);

        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.TextField(text);

        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Record(content.text);

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void BeginHorizontal() => GUI.BeginRow();

        public static void EndHorizontal() => GUI.EndRow();

        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static GUILayoutOption Width(float width) => new();

        public static GUILayoutOption Height(float height) => new();

        public static GUILayoutOption ExpandWidth(bool expand) => new();

        public static GUILayoutOption ExpandHeight(bool expand) => new();
    }

    public sealed class GUILayoutOption
    {
    }

    /// <summary>Only buttons and toggles are laid out; every other rect is empty.</summary>
    public static class GUILayoutUtility
    {
        public static Rect GetLastRect() => GUI.LastRect;

        public static Rect GetRect(float width, float height, params GUILayoutOption[] options) => default;
    }

    public sealed class Event
    {
        public static Event current { get; } = new();

        public Vector2 mousePosition => GUI.MousePosition;
    }

    public sealed class GUIContent
    {
        public GUIContent(string text = null, string tooltip = null)
        {
            this.text = text;
        }

        public static GUIContent none => new();

        public string text { get; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }

        public Texture2D background { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        /// <summary>A copy with its own state, so changing the copy leaves the original alone.</summary>
        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            richText = other.richText;
            wordWrap = other.wordWrap;
            font = other.font;
        }

        public static GUIStyle none => new();

        public GUIStyleState normal { get; } = new();

        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        public TextAnchor alignment { get; set; }

        public bool richText { get; set; }

        public bool wordWrap { get; set; }

        public Font font { get; set; }
    }

    public sealed class GUISkin
    {
        public GUIStyle label { get; } = new();

        public GUIStyle button { get; } = new();

        public GUIStyle window { get; } = new();

        public GUIStyle textField { get; } = new();

        public GUIStyle verticalScrollbar { get; } = new();
    }
}
