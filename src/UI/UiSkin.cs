using UnityEngine;

namespace IsntItReallyFunHuh.UI
{
    /// <summary>
    /// The menu's look. Built once, on the first OnGUI, because GUI.skin can only be read there.
    /// </summary>
    internal static class UiSkin
    {
        private static readonly Color Text = new Color(0.98f, 0.94f, 0.88f);
        private static readonly Color Muted = new Color(0.72f, 0.68f, 0.62f);
        private static readonly Color Accent = new Color(0.95f, 0.55f, 0.2f);

        public static GUIStyle Window { get; private set; }
        public static GUIStyle Title { get; private set; }
        public static GUIStyle Subtitle { get; private set; }
        public static GUIStyle Section { get; private set; }
        public static GUIStyle Label { get; private set; }
        public static GUIStyle Small { get; private set; }
        public static GUIStyle Hint { get; private set; }
        public static GUIStyle Tab { get; private set; }
        public static GUIStyle TabActive { get; private set; }
        public static GUIStyle Chip { get; private set; }
        public static GUIStyle ChipOn { get; private set; }
        public static GUIStyle Button { get; private set; }
        public static GUIStyle ButtonDisabled { get; private set; }
        public static GUIStyle Danger { get; private set; }
        public static GUIStyle Field { get; private set; }
        public static Texture2D AccentTexture { get; private set; }
        public static Texture2D LineTexture { get; private set; }

        /// <summary>
        /// The font the game itself loaded, or null when none is found and Unity's default stays.
        /// </summary>
        public static Font GameFont { get; private set; }

        public static void Ensure()
        {
            // Every style is built in one call, so once Window exists all the others do too.
            if (Window != null)
            {
                return;
            }

            // Found first, because Styled applies it to every style it builds.
            GameFont = FindGameFont();
            AccentTexture = Solid(Accent);
            // White at 12% opacity, used as a faint line.
            LineTexture = Solid(new Color(1f, 1f, 1f, 0.12f));

            Window = Styled(GUI.skin.window, 14, Text, Solid(new Color(0.1f, 0.09f, 0.08f, 0.96f)));
            Title = Styled(GUI.skin.label, 24, Accent, null, FontStyle.Bold);
            Subtitle = Styled(GUI.skin.label, 13, Muted, null, FontStyle.Italic);
            Section = Styled(GUI.skin.label, 17, Accent, null, FontStyle.Bold);
            Label = Styled(GUI.skin.label, 14, Text, null);
            Small = Styled(GUI.skin.label, 12, Muted, null);
            Hint = Styled(GUI.skin.label, 12, Muted, null, FontStyle.Italic);
            // Set after Styled, since Styled takes no wrap setting.
            Hint.wordWrap = true;
            Tab = Styled(GUI.skin.button, 14, Text, Solid(new Color(0.2f, 0.18f, 0.16f)));
            TabActive = Styled(GUI.skin.button, 14, Color.white, Solid(Accent), FontStyle.Bold);
            // Chips show each scout's colour as rich text.
            Chip = Styled(GUI.skin.button, 13, Text, Solid(new Color(0.16f, 0.15f, 0.14f)));
            Chip.richText = true;
            ChipOn = Styled(GUI.skin.button, 13, Color.white, Solid(new Color(0.55f, 0.32f, 0.12f)), FontStyle.Bold);
            ChipOn.richText = true;
            Button = Styled(GUI.skin.button, 14, Text, Solid(new Color(0.24f, 0.21f, 0.18f)));
            Button.wordWrap = true;
            ButtonDisabled = Styled(GUI.skin.button, 14, new Color(0.5f, 0.48f, 0.45f), Solid(new Color(0.15f, 0.14f, 0.13f)));
            Danger = Styled(GUI.skin.button, 14, Color.white, Solid(new Color(0.62f, 0.16f, 0.14f)), FontStyle.Bold);
            Danger.wordWrap = true;
            Field = Styled(GUI.skin.textField, 14, Text, Solid(new Color(0.06f, 0.06f, 0.05f)));
        }

        private static GUIStyle Styled(GUIStyle from, int size, Color color, Texture2D background, FontStyle fontStyle = FontStyle.Normal)
        {
            // The style is a copy, so GUI.skin's own styles stay unchanged.
            var style = new GUIStyle(from)
            {
                fontSize = size,
                fontStyle = fontStyle,
                normal = { textColor = color, background = background ?? from.normal.background },
            };
            if (GameFont != null) style.font = GameFont;
            return style;
        }

        private static Texture2D Solid(Color color)
        {
            // A 1×1 texture, stretched to fill as a solid colour.
            var texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, color);
            // Apply uploads the pixel; without it the texture would not show the colour.
            texture.Apply();
            return texture;
        }

        private static Font FindGameFont()
        {
            // Unity's own built-in fonts are skipped, so only a font the game loaded is taken.
            foreach (var font in Resources.FindObjectsOfTypeAll<Font>())
            {
                // The first other font wins, and FindObjectsOfTypeAll gives no set order.
                if (font != null && font.name != "Arial" && font.name != "LegacyRuntime") return font;
            }

            return null;
        }
    }
}
