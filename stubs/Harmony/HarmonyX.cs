// Stand-in for the two HarmonyX members (BepInEx's Harmony) that the plugin calls and the real
// Lib.Harmony package lacks; both hand the work on to Lib.Harmony.
using System;

namespace HarmonyLib
{
    public static class HarmonyX
    {
        /// <summary>Applies the patches that one annotated class declares.</summary>
        public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();

        /// <summary>Removes every patch applied under this instance's id.</summary>
        public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
    }
}
