/*
 * Shows one randomly picked localized caption at a time near the top of the screen, fading it in
 * and out. It uses unscaled time, so it keeps working when the time scale is zero. ShowRandom
 * starts a caption, Tick clears it after it expires, and Draw renders it with a drop shadow during
 * OnGUI.
 */
using IsntItReallyFunHuh.Localization;
using UnityEngine;

namespace IsntItReallyFunHuh.UI
{
    internal static class Captions
    {
        private const float Duration = 3.6f;
        private const int CaptionCount = 12;
        private static string _text = string.Empty;
        private static float _shownAt;
        private static float _hideAt;
        private static GUIStyle _style;
        private static GUIStyle _shadow;

        public static void ShowRandom()
        {
            // The integer overload of Random.Range excludes its upper bound, so keys run from
            // caption.0 to caption.11. A new call replaces any showing caption and restarts its
            // timer.
            _text = Loc.Get("caption." + Random.Range(0, CaptionCount));
            _shownAt = Time.unscaledTime;
            _hideAt = Time.unscaledTime + Duration;
        }

        public static void Tick()
        {
            if (_text.Length > 0 && Time.unscaledTime > _hideAt) _text = string.Empty;
        }

        public static void Draw()
        {
            if (_text.Length == 0) return;
            EnsureStyles();
            float since = Time.unscaledTime - _shownAt;
            float remaining = _hideAt - Time.unscaledTime;
            // The caption fades in over 0.25 s and out over the last 0.6 s. At 0.1 s after
            // showing, alpha is 0.4. With 0.3 s left, alpha is 0.5. In between, the minimum
            // exceeds 1 and is clamped.
            float alpha = Mathf.Clamp01(Mathf.Min(since / 0.25f, remaining / 0.6f));
            Rect rect = new Rect(0f, Screen.height * 0.13f, Screen.width, 64f);

            Color previous = GUI.color;
            GUI.color = new Color(1f, 1f, 1f, alpha);
            // The shadow is drawn 2 px right and down before the main text, so the text sits over
            // it.
            Rect shadowRect = new Rect(rect.x + 2f, rect.y + 2f, rect.width, rect.height);
            GUI.Label(shadowRect, _text, _shadow);
            GUI.Label(rect, _text, _style);
            GUI.color = previous;
        }

        private static void EnsureStyles()
        {
            // Styles are built lazily here because GUI.skin is only usable inside OnGUI. They are
            // built once and then reused.
            if (_style != null) return;
            _style = new GUIStyle(GUI.skin.label)
            {
                fontSize = 26,
                fontStyle = FontStyle.Bold,
                alignment = TextAnchor.MiddleCenter,
                richText = false,
                normal = { textColor = new Color(0.98f, 0.94f, 0.88f) },
            };
            if (UiSkin.GameFont != null) _style.font = UiSkin.GameFont;
            _shadow = new GUIStyle(_style) { normal = { textColor = new Color(0f, 0f, 0f, 0.85f) } };
        }
    }
}
