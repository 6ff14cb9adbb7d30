/*
 * Draws an IMGUI menu from which the local player picks target players and fires pranks, spawns,
 * item gifts and director settings at them. Open and Close flip the static IsOpen flag and the
 * cursor lock, and Tick runs each frame to handle Escape and expire timed notices and
 * confirmations. OnGUI draws the window under a scaled GUI matrix, and DrawWindow lays out the
 * header, target row, player chips, tabs, a scrolling tab body and the footer in that order. Every
 * action resolves its targets through ResolveTargets from the current mode and the picked view
 * IDs, calls into the prank classes, and reports the outcome in the footer through Notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IsntItReallyFunHuh.Config;
using IsntItReallyFunHuh.Core;
using IsntItReallyFunHuh.Localization;
using IsntItReallyFunHuh.Pranks;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;

namespace IsntItReallyFunHuh.UI;

/// <summary>
/// The menu. Drawn in fixed pixels and then scaled as a whole through the GUI matrix by the configured
/// UI scale.
/// </summary>
internal sealed class FunWindow
{
    /// <summary>
    /// Layout size in unscaled GUI units. OnGUI resets the rect to these values on every draw, so
    /// the window never resizes and only the scale matrix changes its on-screen size.
    /// </summary>
    private const float Width = 760f;
    private const float Height = 720f;
    /// <summary>
    /// Fixed id handed to GUI.Window, which IMGUI uses to track this window from one frame to the
    /// next.
    /// </summary>
    private const int WindowId = 0x46554E;

    /// <summary>
    /// Position in scaled GUI space. GUI.Window returns the dragged rect, and it is stored back
    /// here.
    /// </summary>
    private Rect _rect = new Rect(80f, 60f, Width, Height);
    private Vector2 _scroll;

    private TargetMode _mode = TargetMode.AllButMe;
    /// <summary>
    /// Photon view IDs of the chips the user toggled. They are read only while the mode needs
    /// picking, and cleared when a chip click switches into picked mode from another mode.
    /// </summary>
    private readonly HashSet<int> _picked = new HashSet<int>();

    private PrankTab _tab = PrankTab.Status;
    /// <summary>
    /// Prank strength passed to Run and RunGlobal, from 0.05 to 1. The Status tab slider snaps it
    /// to 5% steps; the footer slider does not.
    /// </summary>
    private float _amount = 0.45f;
    /// <summary>
    /// Pushed to StatusPranks.RestoreFraction on Open and on every draw of the Status controls.
    /// </summary>
    private float _restoreFraction = 1f;
    /// <summary>
    /// Hint of the last hovered prank button. Nothing here clears it, so the footer keeps showing
    /// it until a notice takes precedence.
    /// </summary>
    private string _hoverHint = string.Empty;
    private string _notice = string.Empty;
    /// <summary>
    /// Unscaled time after which Tick clears the notice. Unscaled time lets it expire even when the
    /// game's time scale is zero.
    /// </summary>
    private float _noticeUntil;
    /// <summary>
    /// Frame in which the window closed, or -1. BlocksInput stays true for that frame so the key
    /// press that closed the menu is not also handled as game input.
    /// </summary>
    private int _closedFrame = -1;

    /// <summary>
    /// Id of a nasty prank waiting for its second click, with its deadline below. A second click on
    /// the same prank before the deadline runs it.
    /// </summary>
    private string _confirmId;
    private float _confirmUntil;

    /// <summary>
    /// Null until a chip is clicked. It survives filtering, so a name hidden by the current filter
    /// can still be given.
    /// </summary>
    private string _itemSelected;
    private string _itemFilter = string.Empty;
    private Vector2 _itemScroll;

    private SpawnSide _spawnSide = SpawnSide.Front;
    private float _spawnDistance = 6f;
    private int _zombieCount = 2;
    private float _zombieRadius = 6f;
    private bool _zombieLive = true;
    private int _skeletonCount = 2;
    private float _skeletonRadius = 5f;
    private bool _scoutmasterLive;

    /// <summary>
    /// True while open and for the rest of the frame in which Close ran. For example, Escape at
    /// frame 100 still blocks input at frame 100 and releases it at 101.
    /// </summary>
    public bool BlocksInput => IsOpen || Time.frameCount == _closedFrame;

    public static bool IsOpen { get; private set; }

    public void Toggle()
    {
        if (IsOpen)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void Open()
    {
        IsOpen = true;
        // Clears the close marker, so only IsOpen drives BlocksInput while the menu is open.
        _closedFrame = -1;
        // Applies the remembered restore fraction even before the Status tab has been drawn.
        StatusPranks.RestoreFraction = _restoreFraction;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        // Pulls the stored position back on screen in case the resolution or UI scale changed
        // since the last open.
        CenterIfOffscreen();
    }

    public void Close()
    {
        // The frame is recorded only on a real open-to-closed change. A Close call while already
        // closed leaves the marker as it was.
        if (IsOpen)
        {
            _closedFrame = Time.frameCount;
        }

        IsOpen = false;
        // The pending confirmation and the notice are dropped, so reopening starts without a
        // leftover prompt.
        _confirmId = null;
        _notice = string.Empty;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void Tick()
    {
        if (!IsOpen)
        {
            return;
        }

        // Keyboard.current is null when no keyboard device is present, hence the check.
        Keyboard keyboard = Keyboard.current;
        if (keyboard != null && keyboard.escapeKey.wasPressedThisFrame)
        {
            Close();
            // Returning here skips the cursor lines below, which would otherwise undo the lock
            // Close just set.
            return;
        }

        if (_notice.Length > 0 && Time.unscaledTime > _noticeUntil)
        {
            _notice = string.Empty;
        }

        if (_confirmId != null && Time.unscaledTime > _confirmUntil)
        {
            _confirmId = null;
        }

        // Reapplied every frame while open, so the cursor stays free even if its state changed
        // after Open.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void OnGUI()
    {
        if (!IsOpen)
        {
            return;
        }

        // Styles and textures must exist before any UiSkin member is used below.
        UiSkin.Ensure();

        // Clamped to 0.6 to 2, so a configured 3 draws at 2. CenterIfOffscreen uses the same
        // clamp, and the two must stay in step.
        float scale = Mathf.Clamp(Plugin.Settings.UiScale.Value, 0.6f, 2f);
        Matrix4x4 previous = GUI.matrix;
        // Scaling the whole matrix keeps every rect below in 760×720 design units. At a scale of
        // 1.5 the window covers 1140×1080 real pixels.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale, scale, 1f));

        // Width and height are forced back each draw, so only the dragged position is kept from
        // GUI.Window.
        _rect.width = Width;
        _rect.height = Height;
        _rect = GUI.Window(WindowId, _rect, DrawWindow, GUIContent.none, UiSkin.Window);

        // Restores the previous matrix so other OnGUI drawing is not scaled.
        GUI.matrix = previous;
    }

    private void DrawWindow(int id)
    {
        // A thin accent strip along the left edge, drawn outside the layout area.
        GUI.DrawTexture(new Rect(0f, 0f, 4f, Height), UiSkin.AccentTexture);

        // Inset area with 20 units on the left and 18 on the right, which is why its width is
        // Width - 38.
        GUILayout.BeginArea(new Rect(20f, 14f, Width - 38f, Height - 28f));

        DrawHeader();
        Separator();

        DrawTargets();
        DrawPlayers();
        Separator();

        DrawTabs();
        // The scroll view expands to fill the height left between the tabs and the footer.
        _scroll = GUILayout.BeginScrollView(
            _scroll,
            false,
            false,
            GUIStyle.none,
            GUI.skin.verticalScrollbar,
            GUILayout.ExpandHeight(true));

        // Status, Prank and Item all fall through to the shared prank grid.
        switch (_tab)
        {
            case PrankTab.Spawn:
                DrawSpawn();
                break;
            case PrankTab.Director:
                DrawDirector();
                break;
            default:
                DrawPrankGrid();
                break;
        }

        GUILayout.EndScrollView();
        Separator();
        DrawFooter();

        GUILayout.EndArea();
        // Limits dragging to the top 76 units, around the header, so the rest of the window does
        // not start a drag.
        GUI.DragWindow(new Rect(0f, 0f, Width, 76f));
    }

    private void DrawHeader()
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.Label(Loc.Get("window.title"), UiSkin.Title);
        GUILayout.Label(Loc.Get("window.subtitle"), UiSkin.Subtitle);
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        GUILayout.Space(4f);
        // The close hint names the configured toggle key.
        GUILayout.Label(Loc.Format("window.close_hint", Plugin.Settings.ToggleKey.Value), UiSkin.Small, GUILayout.Width(240f));
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    private void DrawTargets()
    {
        List<Character> players = PlayerRegistry.Players();

        GUILayout.BeginHorizontal();
        GUILayout.Label(Loc.Get("window.targets"), UiSkin.Label, GUILayout.Width(70f));

        if (GUILayout.Button(Loc.Get("window.target.all_but_me"), _mode.Id == TargetMode.AllButMe.Id ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(32f), GUILayout.Width(118f)))
        {
            _mode = TargetMode.AllButMe;
        }

        if (GUILayout.Button(Loc.Get("window.target.everyone"), _mode.Id == TargetMode.Everyone.Id ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(32f), GUILayout.Width(104f)))
        {
            _mode = TargetMode.Everyone;
        }

        // This button highlights by NeedsPick rather than by Id, so any mode with NeedsPick set
        // lights it.
        if (GUILayout.Button(Loc.Get("window.target.pick"), _mode.NeedsPick ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(32f), GUILayout.Width(84f)))
        {
            _mode = TargetMode.Picked;
        }

        if (GUILayout.Button(Loc.Get("window.target.aim"), _mode.Id == TargetMode.Aimed.Id ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(32f), GUILayout.Width(104f)))
        {
            _mode = TargetMode.Aimed;
        }

        GUILayout.FlexibleSpace();

        // Recomputed on every GUI event. In Aimed mode this runs a FindAimed lookup each time.
        int count = ResolveTargets(players).Count;
        // In Aimed mode a zero count means nothing is under the aim, so a dedicated message
        // replaces the zero count.
        string summary = _mode.Id == TargetMode.Aimed.Id && count == 0
            ? Loc.Get("window.target.aim_none")
            : Loc.Format("window.target.count", count);
        GUILayout.Label(summary, UiSkin.Small, GUILayout.Width(130f));
        GUILayout.EndHorizontal();
    }

    private void DrawPlayers()
    {
        List<Character> players = PlayerRegistry.Players();

        if (players.Count == 0)
        {
            GUILayout.Label(Loc.Get("window.empty"), UiSkin.Small);
            return;
        }

        GUILayout.BeginHorizontal();
        // Indents the chips past the 70-unit Targets label so they line up under the mode buttons.
        GUILayout.Space(70f);

        foreach (Character player in players)
        {
            // Entries without a photonView are skipped because the view ID is the key stored in
            // _picked.
            if (player == null || player.photonView == null)
            {
                continue;
            }

            int viewId = player.photonView.ViewID;
            // Chips highlight only in picked mode. _picked keeps its IDs in other modes, but they
            // are ignored there.
            bool selected = _mode.NeedsPick && _picked.Contains(viewId);
            bool isMe = player == Character.localCharacter;

            string name = PlayerRegistry.NameOf(player);
            if (isMe)
            {
                name += Loc.Get("window.you");
            }

            if (PlayerRegistry.IsDown(player))
            {
                name += Loc.Get("window.dead");
            }

            string color = ColorUtility.ToHtmlStringRGB(PlayerRegistry.ColorOf(player));
            string label = $"<color=#{color}>●</color> {name}";

            if (GUILayout.Button(label, selected ? UiSkin.ChipOn : UiSkin.Chip, GUILayout.Height(28f), GUILayout.Width(160f)))
            {
                // Clicking a chip from another mode switches to picked mode and starts a fresh
                // selection, so the clicked player becomes the only pick.
                if (!_mode.NeedsPick)
                {
                    _mode = TargetMode.Picked;
                    _picked.Clear();
                }

                // Add returns false when the ID is already present, so a second click removes it
                // and the chip acts as a toggle.
                if (!_picked.Add(viewId))
                {
                    _picked.Remove(viewId);
                }
            }
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    private void DrawTabs()
    {
        GUILayout.BeginHorizontal();
        TabButton(PrankTab.Status, "tab.status");
        TabButton(PrankTab.Prank, "tab.prank");
        TabButton(PrankTab.Item, "tab.item");
        TabButton(PrankTab.Spawn, "tab.spawn");
        TabButton(PrankTab.Director, "tab.director");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    private void TabButton(PrankTab tab, string key)
    {
        if (GUILayout.Button(Loc.Get(key), _tab == tab ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(34f), GUILayout.Width(132f)))
        {
            _tab = tab;
            // Switching tabs resets the scroll and drops any pending confirmation, so an armed
            // prompt cannot carry over to another tab.
            _scroll = Vector2.zero;
            _confirmId = null;
        }
    }

    private void DrawPrankGrid()
    {
        if (_tab == PrankTab.Status)
        {
            DrawStatusControls();
        }

        if (_tab == PrankTab.Prank && ChickenPranks.IsActive)
        {
            GUILayout.Space(4f);
            GUILayout.Label(Loc.Format("chicken.active", ChickenPranks.TargetCount), UiSkin.Small);
        }

        // The catalog is filtered by the current tab on every draw, then laid out two buttons per
        // row.
        List<Prank> entries = PrankCatalog.All.Where(p => p.Tab == _tab).ToList();

        for (int i = 0; i < entries.Count; i += 2)
        {
            GUILayout.BeginHorizontal();
            DrawPrankButton(entries[i]);
            if (i + 1 < entries.Count)
            {
                DrawPrankButton(entries[i + 1]);
            }
            else
            {
                GUILayout.Space(4f);
                // With an odd count, an invisible box fills the second column so the last button
                // keeps half the width instead of the full row.
                GUILayout.Box(GUIContent.none, GUIStyle.none, GUILayout.Height(62f), GUILayout.ExpandWidth(true));
            }

            GUILayout.EndHorizontal();
        }

        if (_tab == PrankTab.Item)
        {
            DrawItemPicker();
        }

        GUILayout.Space(6f);
        GUILayout.Label(Loc.Get("window.hint_nasty"), UiSkin.Small);
    }

    private void DrawStatusControls()
    {
        GUILayout.Space(4f);

        GUILayout.Label(Loc.Format("status.amount", Mathf.RoundToInt(_amount * 100f)), UiSkin.Label);
        float amount = GUILayout.HorizontalSlider(_amount, 0.05f, 1f, GUILayout.Height(22f));
        // Snaps to 5% steps: a slider value of 0.437 gives 8.74, which rounds to 9, so the amount
        // becomes 0.45. The clamp guards rounding at the ends.
        _amount = Mathf.Clamp(Mathf.Round(amount / 0.05f) * 0.05f, 0.05f, 1f);

        GUILayout.Label(Loc.Format("status.restore", Mathf.RoundToInt(_restoreFraction * 100f)), UiSkin.Label);
        float restore = GUILayout.HorizontalSlider(_restoreFraction, 0f, 1f, GUILayout.Height(22f));
        // Same snapping with a floor of 0. Pushing the value on every draw makes a change take
        // effect at once.
        _restoreFraction = Mathf.Clamp(Mathf.Round(restore / 0.05f) * 0.05f, 0f, 1f);
        StatusPranks.RestoreFraction = _restoreFraction;

        GUILayout.Label(Loc.Get("status.hint"), UiSkin.Hint);
        GUILayout.Space(2f);
    }

    private void DrawPrankButton(Prank prank)
    {
        bool available = prank.Available;
        // The deadline is checked here as well, so the label reverts as soon as it passes,
        // whenever Tick clears _confirmId.
        bool confirming = _confirmId == prank.Id && Time.unscaledTime < _confirmUntil;

        string label = confirming ? Loc.Get("window.confirm") : prank.Label;
        // Style precedence is unavailable first, then confirming, then nasty, then normal.
        GUIStyle style = !available ? UiSkin.ButtonDisabled : confirming ? UiSkin.TabActive : prank.Nasty ? UiSkin.Danger : UiSkin.Button;

        if (GUILayout.Button(new GUIContent(label, prank.Hint), style, GUILayout.Height(62f), GUILayout.ExpandWidth(true)))
        {
            OnPrankClicked(prank);
        }

        // The rect of the button just drawn. Under the scaled matrix, the mouse position is
        // compared in the same units.
        Rect last = GUILayoutUtility.GetLastRect();
        // Unity hands the mouse in the GUI's local units under the scaled matrix, as the rect is.
        Vector2 mouse = Event.current.mousePosition;
        if (last.Contains(mouse))
        {
            // For unavailable pranks, the hover text explains the host-only restriction instead of
            // showing the prank's hint.
            _hoverHint = available ? prank.Hint : Loc.Get("window.host_only");
        }
    }

    private void DrawDirector()
    {
        ModConfig config = Plugin.Settings;
        GUILayout.Space(6f);

        GUILayout.Label(Loc.Get(config.DirectorEnabled.Value ? "director.enabled" : "director.disabled"), UiSkin.Section);
        GUILayout.Space(4f);

        string toggle = config.DirectorEnabled.Value ? Loc.Get("window.on") : Loc.Get("window.off");
        if (GUILayout.Button(toggle, config.DirectorEnabled.Value ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(36f), GUILayout.Width(200f)))
        {
            config.DirectorEnabled.Value = !config.DirectorEnabled.Value;
            // Toggling the director restarts its countdown.
            Plugin.Director.ResetTimer();
        }

        GUILayout.Space(8f);
        GUILayout.Label(Loc.Format("director.interval", config.DirectorInterval.Value), UiSkin.Label);
        float interval = GUILayout.HorizontalSlider(config.DirectorInterval.Value, 15f, 300f, GUILayout.Height(22f));
        // Snaps to 5-second steps: 47.3 gives 9.46, which rounds to 9, so the interval becomes 45.
        // The value is written back on every draw of this tab.
        config.DirectorInterval.Value = Mathf.Round(interval / 5f) * 5f;

        GUILayout.Space(8f);
        bool targetsMe = GUILayout.Toggle(config.DirectorTargetsMe.Value, Loc.Get("director.targets_me"), UiSkin.Chip, GUILayout.Height(32f), GUILayout.Width(240f));
        // Both toggles are written back to the config on every draw, changed or not.
        config.DirectorTargetsMe.Value = targetsMe;

        bool nasty = GUILayout.Toggle(config.DirectorUseNastyPranks.Value, Loc.Get("director.nasty"), UiSkin.Chip, GUILayout.Height(32f), GUILayout.Width(260f));
        config.DirectorUseNastyPranks.Value = nasty;

        GUILayout.Space(10f);
        GUILayout.Label(Loc.Format("director.hint", config.DirectorInterval.Value), UiSkin.Hint);
        GUILayout.Space(6f);
        GUILayout.Label(Loc.Format("director.next", Plugin.Director.SecondsLeft), UiSkin.Small);

        GUILayout.Space(10f);
        if (GUILayout.Button(Loc.Get("director.now"), UiSkin.Danger, GUILayout.Height(46f), GUILayout.Width(240f)))
        {
            Plugin.Director.FireNow();
        }
    }

    private void DrawSpawn()
    {
        GUILayout.Space(6f);
        GUILayout.Label(Loc.Get("spawn.title"), UiSkin.Section);
        GUILayout.Label(Loc.Get("spawn.subtitle"), UiSkin.Hint);

        GUILayout.Space(8f);
        GUILayout.Label(Loc.Get("spawn.scoutmaster"), UiSkin.Label);

        GUILayout.BeginHorizontal();
        GUILayout.Label(Loc.Get("spawn.side"), UiSkin.Small, GUILayout.Width(90f));
        SideButton(SpawnSide.Front, "spawn.side.front");
        SideButton(SpawnSide.Behind, "spawn.side.behind");
        SideButton(SpawnSide.Left, "spawn.side.left");
        SideButton(SpawnSide.Right, "spawn.side.right");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        DistanceSlider(ref _spawnDistance);
        BehaviourRow(ref _scoutmasterLive);

        // The Scoutmaster spawn uses the side, distance and live settings chosen just above.
        if (GUILayout.Button(Loc.Get("spawn.scoutmaster.button"), UiSkin.Button, GUILayout.Height(36f)))
        {
            SpawnScoutmasters();
        }

        GUILayout.Space(10f);
        GUILayout.Label(Loc.Get("spawn.zombies"), UiSkin.Label);
        CountSlider(ref _zombieCount);
        RadiusSlider(ref _zombieRadius);
        BehaviourRow(ref _zombieLive);

        if (GUILayout.Button(Loc.Get("spawn.zombies.button"), UiSkin.Button, GUILayout.Height(36f)))
        {
            SpawnZombies();
        }

        GUILayout.Space(10f);
        GUILayout.Label(Loc.Get("spawn.skeletons"), UiSkin.Label);
        CountSlider(ref _skeletonCount);
        RadiusSlider(ref _skeletonRadius);

        if (GUILayout.Button(Loc.Get("spawn.skeletons.button"), UiSkin.Button, GUILayout.Height(36f)))
        {
            SpawnSkeletons();
        }

        GUILayout.Space(12f);
        GUILayout.Label(Loc.Format("spawn.spawned", SpawnPranks.Count), UiSkin.Small);
        if (GUILayout.Button(Loc.Get("spawn.cleanup.button"), UiSkin.Danger, GUILayout.Height(34f), GUILayout.Width(270f)))
        {
            // ClearAll returns how many spawned objects it removed, and that count is shown in the
            // notice.
            int removed = SpawnPranks.ClearAll();
            Notice(Loc.Format("spawn.cleared", removed));
        }

        GUILayout.Label(Loc.Get("spawn.cleanup.hint"), UiSkin.Hint);
    }

    private void DrawItemPicker()
    {
        GUILayout.Space(12f);
        GUILayout.Label(Loc.Get("items.title"), UiSkin.Section);

        // An empty list shows the not-ready label, and the return skips the filter and the give
        // row.
        IReadOnlyList<string> items = ItemPranks.ItemNames();
        if (items.Count == 0)
        {
            GUILayout.Label(Loc.Get("items.not_ready"), UiSkin.Hint);
            return;
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label(Loc.Get("items.filter"), UiSkin.Small, GUILayout.Width(108f));
        _itemFilter = GUILayout.TextField(_itemFilter, UiSkin.Field, GUILayout.Height(28f));
        if (GUILayout.Button(Loc.Get("items.clear_filter"), UiSkin.Chip, GUILayout.Height(28f), GUILayout.Width(72f)))
        {
            _itemFilter = string.Empty;
        }

        GUILayout.EndHorizontal();

        List<string> names = FilterItems(items);
        if (names.Count == 0)
        {
            GUILayout.Label(Loc.Get("items.none"), UiSkin.Small);
        }
        else
        {
            const int columns = 3;
            // Fixed height of 132 units with the vertical scrollbar always shown.
            _itemScroll = GUILayout.BeginScrollView(_itemScroll, false, true, GUIStyle.none, GUI.skin.verticalScrollbar, GUILayout.Height(132f));
            for (int i = 0; i < names.Count; i += columns)
            {
                GUILayout.BeginHorizontal();
                for (int c = 0; c < columns; c++)
                {
                    int index = i + c;
                    // Pads the last row so chips keep one-third width. For example, 7 names give
                    // rows of 3, 3, and 1 plus 2 blanks.
                    if (index >= names.Count)
                    {
                        GUILayout.Space(4f);
                        GUILayout.Box(GUIContent.none, GUIStyle.none, GUILayout.Height(28f), GUILayout.ExpandWidth(true));
                        continue;
                    }

                    string name = names[index];
                    // Ordinal comparison, so only an exact, case-sensitive name match highlights.
                    bool selected = string.Equals(name, _itemSelected, StringComparison.Ordinal);
                    if (GUILayout.Button(name, selected ? UiSkin.ChipOn : UiSkin.Chip, GUILayout.Height(28f), GUILayout.ExpandWidth(true)))
                    {
                        _itemSelected = name;
                    }
                }

                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label(_itemSelected != null ? Loc.Format("items.selected", _itemSelected) : Loc.Get("items.none"), UiSkin.Small);
        GUILayout.FlexibleSpace();
        // The Give button stays clickable with nothing selected. The disabled style is only
        // visual, and GiveSelectedItem returns early on null.
        if (GUILayout.Button(Loc.Get("items.give"), _itemSelected != null ? UiSkin.Button : UiSkin.ButtonDisabled, GUILayout.Height(32f), GUILayout.Width(190f)))
        {
            GiveSelectedItem();
        }

        GUILayout.EndHorizontal();
    }

    private void SideButton(SpawnSide side, string key)
    {
        if (GUILayout.Button(Loc.Get(key), _spawnSide == side ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(30f), GUILayout.Width(88f)))
        {
            _spawnSide = side;
        }
    }

    /// <summary>
    /// Takes a ref so one row can edit either the zombie or the Scoutmaster live flag.
    /// </summary>
    private static void BehaviourRow(ref bool live)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(Loc.Get("spawn.mode"), UiSkin.Small, GUILayout.Width(90f));
        if (GUILayout.Button(Loc.Get("spawn.mode.stand"), !live ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(30f), GUILayout.Width(134f)))
        {
            live = false;
        }

        if (GUILayout.Button(Loc.Get("spawn.mode.chase"), live ? UiSkin.TabActive : UiSkin.Tab, GUILayout.Height(30f), GUILayout.Width(134f)))
        {
            live = true;
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    private static void CountSlider(ref int value)
    {
        GUILayout.Label(Loc.Format("spawn.count", value), UiSkin.Small);
        float raw = GUILayout.HorizontalSlider(value, 1f, 10f, GUILayout.Height(24f));
        // Rounded to a whole count and clamped to 1 to 10.
        value = Mathf.Clamp(Mathf.RoundToInt(raw), 1, 10);
    }

    private static void RadiusSlider(ref float value)
    {
        GUILayout.Label(Loc.Format("spawn.radius", value), UiSkin.Small);
        float raw = GUILayout.HorizontalSlider(value, 2f, 20f, GUILayout.Height(24f));
        // Rounded to whole units within 2 to 20. The distance slider below works the same way over
        // 3 to 20.
        value = Mathf.Clamp(Mathf.Round(raw), 2f, 20f);
    }

    private void DistanceSlider(ref float value)
    {
        GUILayout.Label(Loc.Format("spawn.distance", value), UiSkin.Small);
        float raw = GUILayout.HorizontalSlider(value, 3f, 20f, GUILayout.Height(24f));
        value = Mathf.Clamp(Mathf.Round(raw), 3f, 20f);
    }

    private void SpawnScoutmasters()
    {
        // Each spawn button resolves targets at click time and posts a notice when none match,
        // before calling SpawnPranks.
        List<Character> targets = ResolveTargets();
        if (targets.Count == 0)
        {
            Notice(Loc.Get("spawn.no_target"));
            return;
        }

        int spawned = SpawnPranks.Scoutmaster(targets, _spawnSide, _spawnDistance, _scoutmasterLive);
        // A positive return is reported as the number spawned; zero counts as failure.
        Notice(spawned > 0 ? Loc.Format("spawn.done", spawned) : Loc.Get("spawn.failed"));
    }

    private void SpawnZombies()
    {
        List<Character> targets = ResolveTargets();
        if (targets.Count == 0)
        {
            Notice(Loc.Get("spawn.no_target"));
            return;
        }

        int spawned = SpawnPranks.Zombies(targets, _zombieCount, _zombieRadius, _zombieLive);
        Notice(spawned > 0 ? Loc.Format("spawn.done", spawned) : Loc.Get("spawn.failed"));
    }

    private void SpawnSkeletons()
    {
        List<Character> targets = ResolveTargets();
        if (targets.Count == 0)
        {
            Notice(Loc.Get("spawn.no_target"));
            return;
        }

        // Skeletons take no live flag, unlike the other two spawns.
        int spawned = SpawnPranks.Skeletons(targets, _skeletonCount, _skeletonRadius);
        Notice(spawned > 0 ? Loc.Format("spawn.done", spawned) : Loc.Get("spawn.failed"));
    }

    private List<string> FilterItems(IReadOnlyList<string> items)
    {
        // Trimming means a filter of only spaces shows every item. Matching is a case-insensitive
        // substring test, so "rop" matches "Rope".
        string filter = _itemFilter.Trim();
        if (filter.Length == 0)
        {
            return items.ToList();
        }

        return items
            .Where(name => name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
            .ToList();
    }

    private void GiveSelectedItem()
    {
        if (_itemSelected == null)
        {
            return;
        }

        // Each target gets its own Give call, and only successes are counted. With 3 targets and 2
        // successes, the notice reports 2.
        List<Character> targets = ResolveTargets();
        if (targets.Count == 0)
        {
            Notice(Loc.Get("window.target.none"));
            return;
        }

        int given = 0;
        foreach (Character target in targets)
        {
            if (ItemPranks.Give(target, _itemSelected))
            {
                given++;
            }
        }

        Notice(given > 0 ? Loc.Format("items.given", _itemSelected, given) : Loc.Get("window.failed"));
    }

    private void DrawFooter()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(Loc.Get("window.amount"), UiSkin.Label, GUILayout.Width(68f));
        float amount = GUILayout.HorizontalSlider(_amount, 0.05f, 1f, GUILayout.Height(22f));
        // Unsnapped, unlike the Status slider, so a footer drag can leave 0.437, shown here as
        // 44%.
        _amount = Mathf.Clamp(amount, 0.05f, 1f);
        GUILayout.Label($"{Mathf.RoundToInt(_amount * 100f)}%", UiSkin.Label, GUILayout.Width(54f));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button(Loc.Get("window.random"), UiSkin.Button, GUILayout.Height(34f)))
        {
            FireRandom();
        }

        if (GUILayout.Button(Loc.Get("window.unstick_all"), UiSkin.Button, GUILayout.Height(34f)))
        {
            UnstickAll();
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        // A notice takes precedence over the hover hint, and the amount hint is shown when both
        // are empty.
        string footer = _notice.Length > 0 ? _notice : _hoverHint;
        GUILayout.Label(footer.Length > 0 ? footer : Loc.Get("window.amount_hint"), UiSkin.Hint, GUILayout.Height(38f));

        GUILayout.BeginVertical();
        // Enumerable.Reverse yields a reversed sequence without altering the log. Taking 2 leaves
        // the two newest entries, newest first.
        List<string> log = Enumerable.Reverse(Plugin.Runner.Log).Take(2).ToList();
        if (log.Count > 0)
        {
            GUILayout.Label(Loc.Get("window.log"), UiSkin.Small);
        }

        foreach (string line in log)
        {
            GUILayout.Label(line, UiSkin.Small);
        }

        GUILayout.EndVertical();
    }

    private void FireRandom()
    {
        // The pool holds the current tab's available pranks that are neither nasty nor global. If
        // that is empty, the same filter runs over the whole catalog.
        List<Prank> pool = PrankCatalog.All.Where(p => p.Tab == _tab && p.Available && !p.Nasty && !p.Global).ToList();
        if (pool.Count == 0)
        {
            pool = PrankCatalog.All.Where(p => p.Available && !p.Nasty && !p.Global).ToList();
        }

        if (pool.Count == 0)
        {
            Notice(Loc.Get("window.failed"));
            return;
        }

        // The integer Range excludes its upper bound, so the index runs from 0 to Count - 1. Going
        // through OnPrankClicked applies normal targeting, and since nasty pranks are excluded, no
        // confirmation step occurs.
        OnPrankClicked(pool[UnityEngine.Random.Range(0, pool.Count)]);
    }

    private void UnstickAll()
    {
        int n = 0;
        // Unsticks every registered player regardless of the target mode. n counts calls made, not
        // successes.
        foreach (Character player in PlayerRegistry.Players())
        {
            StatusPranks.Unstick(player);
            n++;
        }

        Notice(Loc.Format("window.unstuck", n));
    }

    private List<Character> ResolveTargets()
    {
        return ResolveTargets(PlayerRegistry.Players());
    }

    private List<Character> ResolveTargets(List<Character> players)
    {
        // Current players are filtered by view ID, so a picked player who left simply drops out.
        if (_mode.NeedsPick)
        {
            return players.Where(p => p != null && p.photonView != null && _picked.Contains(p.photonView.ViewID)).ToList();
        }

        if (_mode.Id == TargetMode.Aimed.Id)
        {
            Character aimed = PlayerRegistry.FindAimed(40f, 24f);
            // Aimed mode yields at most one target.
            return aimed != null ? new List<Character> { aimed } : new List<Character>();
        }

        if (_mode.Id == TargetMode.Everyone.Id)
        {
            return players.ToList();
        }

        // Default mode: everyone except the local character.
        Character local = Character.localCharacter;
        return players.Where(p => p != local).ToList();
    }

    private void OnPrankClicked(Prank prank)
    {
        if (!prank.Available)
        {
            Notice(Loc.Get("window.host_only"));
            return;
        }

        if (prank.Global)
        {
            _confirmId = null;
            // Global pranks ignore the target mode and skip the confirmation step even when nasty.
            // A sent count of zero is reported as failure.
            int sent = Plugin.Runner.RunGlobal(prank, _amount);
            if (sent == 0)
            {
                Notice(Loc.Get("window.failed"));
                return;
            }

            // A guest who sends chicken_off gets an extra notice, because they are not the master
            // client.
            if (prank.Id == "chicken_off" && !PhotonNetwork.IsMasterClient)
            {
                Notice(Loc.Get("chicken.guest_cancel"));
            }

            return;
        }

        // The first click on a nasty prank arms a 4-second confirmation and returns. A click on a
        // different nasty prank re-arms for that one instead.
        if (prank.Nasty && _confirmId != prank.Id)
        {
            _confirmId = prank.Id;
            _confirmUntil = Time.unscaledTime + 4f;
            return;
        }

        _confirmId = null;

        // Targets are resolved at click time, so aim and picks reflect this moment.
        List<Character> targets = ResolveTargets();
        if (targets.Count == 0)
        {
            Notice(Loc.Get("window.target.none"));
            return;
        }

        int done = Plugin.Runner.Run(prank, targets, _amount);
        // Run returns how many targets it handled, and zero is reported as failure.
        if (done == 0)
        {
            Notice(Loc.Get("window.failed"));
        }
    }

    private void Notice(string text)
    {
        _notice = text;
        // Each notice lasts 4 unscaled seconds. A new one replaces the old and restarts the timer.
        _noticeUntil = Time.unscaledTime + 4f;
    }

    private void CenterIfOffscreen()
    {
        float scale = Mathf.Clamp(Plugin.Settings.UiScale.Value, 0.6f, 2f);
        // Screen is in real pixels; _rect lives in the scaled GUI space.
        float uiWidth = Screen.width / scale;
        float uiHeight = Screen.height / scale;
        // Clamps into 0..(uiWidth - Width). The Max guards small screens: 1280 pixels at scale 2
        // gives 640 units, less than 760, so x is pinned to 0.
        _rect.x = Mathf.Clamp(_rect.x, 0f, Mathf.Max(0f, uiWidth - Width));
        _rect.y = Mathf.Clamp(_rect.y, 0f, Mathf.Max(0f, uiHeight - Height));
    }

    private static void Separator()
    {
        GUILayout.Space(5f);
        // Reserves a full-width, 1-unit-tall layout rect for the divider line.
        Rect line = GUILayoutUtility.GetRect(1f, 1f, GUILayout.ExpandWidth(true), GUILayout.Height(1f));
        GUI.DrawTexture(line, UiSkin.LineTexture);
        GUILayout.Space(5f);
    }
}
