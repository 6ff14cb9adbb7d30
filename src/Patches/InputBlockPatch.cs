using HarmonyLib;
using IsntItReallyFunHuh.UI;

namespace IsntItReallyFunHuh.Patches
{
    /// <summary>
    /// Clears the local scout's sampled input, including the pause button, while the window
    /// blocks input. When the player has blocking turned off the game runs untouched.
    /// </summary>
    [HarmonyPatch(typeof(CharacterInput), "Sample")]
    internal static class InputBlockPatch
    {
        [HarmonyPostfix]
        private static void Postfix(CharacterInput __instance)
        {
            // This only acts when the window blocks input and the player's setting allows
            // blocking.
            if (!Plugin.Window.BlocksInput || !Plugin.Settings.BlockGameplayInput.Value)
            {
                return;
            }

            var local = Character.localCharacter;
            // Other characters also sample input, so only the local scout's input is cleared.
            if (local == null || local.input != __instance)
            {
                return;
            }

            // The postfix runs after Sample, so the freshly sampled values are overwritten for
            // this frame.
            __instance.ResetInput();
            __instance.pauseWasPressed = false;
        }
    }

    /// <summary>
    /// Keeps the cursor visible and unlocked while the window is open, instead of letting the
    /// game lock it again.
    /// </summary>
    [HarmonyPatch(typeof(CursorHandler), "Update")]
    internal static class CursorPatch
    {
        [HarmonyPrefix]
        private static bool Prefix()
        {
            // This checks IsOpen rather than BlocksInput, so the cursor is freed whenever the
            // window is open.
            if (!FunWindow.IsOpen)
            {
                return true;
            }

            UnityEngine.Cursor.visible = true;
            UnityEngine.Cursor.lockState = UnityEngine.CursorLockMode.None;
            // Returning false skips the game's Update on every frame while the window is open.
            return false;
        }
    }

    /// <summary>
    /// Skips the game's pause handling while the window blocks input and the player's setting
    /// allows blocking.
    /// </summary>
    [HarmonyPatch(typeof(GUIManager), "UpdatePaused")]
    internal static class PauseBlockPatch
    {
        [HarmonyPrefix]
        private static bool Prefix() => !Plugin.Window.BlocksInput || !Plugin.Settings.BlockGameplayInput.Value;
    }
}
