/*
 * Adds a BepInEx plugin for Project Arrhythmia that lets the player's "nano" be resized, sped up,
 * made invincible or hidden through config entries. Awake applies every Harmony patch in the
 * assembly and binds the settings to the static properties that the nested patch classes read.
 * Prefixes on Player.Start zero the nano's scale in zen arcade play or in the editor when the
 * matching hide option is on. On every Player.Update, prefixes overwrite the movement fields and
 * the damage flag, and a postfix applies the size. Values are read each frame, so most changes
 * take effect while playing.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;
using BepInEx.Logging;
using BepInEx.Configuration;
using System.Runtime.CompilerServices;

namespace PA_PlayerEditor
{
    /// <summary>
    /// Loaded by BepInEx only inside the Project Arrhythmia.exe process.
    /// </summary>
    [BepInPlugin(modGUID, modName, modVersion)]
    [BepInProcess("Project Arrhythmia.exe")]
    public class PAPlayerEditor : BaseUnityPlugin
    {
        private const string modGUID = "PrideNex.playereditor";
        private const string modName = "PA Player Editor by PrideNex";
        private const string modVersion = "1.6";
        /// <summary>
        /// Keyed by the plugin GUID, so this plugin's patches are grouped under one Harmony id.
        /// </summary>
        readonly Harmony harmony = new Harmony(modGUID);
        /// <summary>
        /// Each of these is assigned once in Awake. The patches read them only when a Player's
        /// Start or Update runs, so they must already be bound by then.
        /// </summary>
        public static ConfigEntry<float> SZF { get; private set; }
        public static ConfigEntry<bool> TSZF { get; private set; }
        public static ConfigEntry<bool> BZM { get; private set; }
        public static ConfigEntry<bool> IEN { get; private set; }
        public static ConfigEntry<bool> HEN { get; private set; }
        public static ConfigEntry<float> IDLSPD { get; private set; }
        public static ConfigEntry<float> BSTSPD { get; private set; }
        public static ConfigEntry<float> BSTCLD { get; private set; }
        public static ConfigEntry<float> MINBST { get; private set; }
        public static ConfigEntry<float> MAXBST { get; private set; }

        private void Awake()
        {
            harmony.PatchAll();
            BZM = Config.Bind("Appearance", "Hide Zen Mode Nano", false, "Hides player during Zen Mode, requires RESTARTING LEVEL to update");
            // The patch for this entry only ever clears the damage flag. The game has to reset it,
            // which is why the description mentions boosting.
            IEN = Config.Bind("Appearance", "Enable Invincible Editor Nano", false, "Makes player invincible during Editor Playtesting, requires BOOSTING to update");
            // InvincibleEditorNano enforces the "enables the above option" part by writing true
            // into IEN every frame.
            HEN = Config.Bind("Appearance", "Hide Editor Nano", false, "Hides player during Editor Playtesting, automatically enabling the above option too, requires RESTARTING EDITOR to update");
            // AcceptableValueRange clamps any value set outside 0 to 7.8 into that range.
            SZF = Config.Bind("Appearance", "Nanos Size", 1f, new ConfigDescription("Change this to your desired size of nano", new AcceptableValueRange<float>(0f, 7.8f)));
            IDLSPD = Config.Bind("Speed", "Nanos Speed", 20f, new ConfigDescription("Change this to your desired speed of nano", new AcceptableValueRange<float>(0f, 100f)));
            BSTSPD = Config.Bind("Speed", "Nanos Boost Speed", 85f, new ConfigDescription("Change this to your desired boost speed of nano", new AcceptableValueRange<float>(0f, 300f)));
            BSTCLD = Config.Bind("Time", "Nanos Boost Cooldown", 0.1f, new ConfigDescription("Change this to your desired boost cooldown of nano", new AcceptableValueRange<float>(0f, 10f)));
            MINBST = Config.Bind("Time", "Nanos Minimum Boost Time", 0.07f, new ConfigDescription("Change this to your desired time of how short nano can boost", new AcceptableValueRange<float>(0f, 10f)));
            MAXBST = Config.Bind("Time", "Nanos Maximum Boost Time", 0.18f, new ConfigDescription("Change this to your desired time of how long nano can boost", new AcceptableValueRange<float>(0f, 10f)));
        }
        [HarmonyPatch(typeof(Player))]
        [HarmonyPatch("Update")]
        class Sizeifier
        {
            // Whether each player had scale 0, hidden, before its first Update.
            static readonly ConditionalWeakTable<Player, object> HiddenAtSpawn = new ConditionalWeakTable<Player, object>();
            /// <summary>
            /// Runs after every Player.Update, so the configured size replaces any scale the game
            /// set that frame, except on a nano that BetterZenMode or HideEditorNano hid at spawn,
            /// which stays hidden for the rest of that spawn.
            /// </summary>
            [HarmonyPostfix]
            static void Sizeify(Player __instance, ref Renderer ___render, ref Rigidbody2D ___rb)
            {
                Vector3 scale = ___render.transform.localScale;
                // Each player is classified only on its first Update. The weak table lets the
                // entry go away with a Player object that is no longer referenced.
                if (!HiddenAtSpawn.TryGetValue(__instance, out object hidden))
                {
                    // Vector3.Equals is an exact component comparison, so only a scale of
                    // precisely zero, as the Start prefixes write, counts as hidden.
                    hidden = scale.Equals(Vector3.zero);
                    HiddenAtSpawn.Add(__instance, hidden);
                }
                if ((bool)hidden == true)
                {
                    return;
                }
                // A uniform scale; for example, a size of 2 makes the scale (2, 2, 2).
                scale = new Vector3(SZF.Value, SZF.Value, SZF.Value);
                ___render.gameObject.transform.localScale = scale;
                // The renderer and rigidbody may sit on different GameObjects, so both transforms
                // are set.
                ___rb.gameObject.transform.localScale = scale;
            }
        }
        [HarmonyPatch(typeof(Player))]
        [HarmonyPatch("Start")]
        class BetterZenMode
        {
            [HarmonyPrefix]
            static void BetterZenify(ref Renderer ___render, ref Rigidbody2D ___rb)
            {
                // Zen mode is detected as arcade play outside the editor with ArcadeDifficulty at
                // 0; a missing difficulty setting defaults to 1, which does not match.
                if (EditorManager.inst == null && DataManager.inst.GetSettingEnum("ArcadeDifficulty", 1) == 0 && DataManager.inst.GetSettingBool("IsArcade") == true)
                {
                    if (BZM.Value == true)
                    {
                        // Running as a prefix, this zero scale is in place before Start and the
                        // first Update, so Sizeifier marks this player as hidden.
                        ___render.gameObject.transform.localScale = Vector3.zero;
                        ___rb.gameObject.transform.localScale = Vector3.zero;
                    }
                }
            }
        }
        [HarmonyPatch(typeof(Player))]
        [HarmonyPatch("Start")]
        class HideEditorNano
        {
            [HarmonyPrefix]
            static void Hideify(ref Renderer ___render, ref Rigidbody2D ___rb)
            {
                // A non-null EditorManager instance is treated as editor playtesting.
                if (EditorManager.inst != null)
                {
                    if (HEN.Value == true)
                    {
                        ___render.gameObject.transform.localScale = Vector3.zero;
                        ___rb.gameObject.transform.localScale = Vector3.zero;
                    }
                }
            }
        }
        [HarmonyPatch(typeof(Player))]
        [HarmonyPatch("Update")]
        class InvincibleEditorNano
        {
            [HarmonyPrefix]
            static void Invinciblify(ref bool ___canTakeDamage)
            {
                if (HEN.Value == true)
                {
                    // Nothing switches IEN back off, so it stays enabled after HEN is later turned
                    // off.
                    IEN.Value = true;
                }
                if (EditorManager.inst != null)
                {
                    if (IEN.Value == true)
                    {
                        // The flag is only cleared here and never set back to true.
                        ___canTakeDamage = false;
                    }
                }
            }
        }
        [HarmonyPatch(typeof(Player))]
        [HarmonyPatch("Update")]
        class Movementifier
        {
            [HarmonyPrefix]
            static void Movementify(ref float ___idleSpeed, ref float ___boostSpeed, ref float ___boostCooldown, ref float ___minBoostTime, ref float ___maxBoostTime)
            {
                // Overwritten before every Update, so the game logic for that frame always uses
                // the current config values.
                ___idleSpeed = IDLSPD.Value;
                ___boostSpeed = BSTSPD.Value;
                ___boostCooldown = BSTCLD.Value;
                ___minBoostTime = MINBST.Value;
                ___maxBoostTime = MAXBST.Value;
            }
        }

    }
}
