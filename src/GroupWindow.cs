/*
 * Shows one lobby rule group in its own draggable, closable window, built from the group's rules
 * that pass LobbyRulesScreen.CanShow and then LobbyRulesScreen.Others. Each bool rule becomes a
 * toggle, each int rule with choices a dropdown, and each other int rule a stepper row. Every
 * widget registers a closure in Refreshers that later rewrites it from the rule's live value,
 * editability and visibility. A player's edit calls TrySet and then LobbyRulesScreen.Refresh.
 * Refresh here runs every closure with _refreshing set, so callbacks fired by those updates are
 * ignored. Install must run first, because Open returns early while _scope is null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelsaNex.ModCore;
using MelsaNex.UiKit;
using MelsaNex.UiKit.Custom;
using UnityEngine;

namespace MelsaNex.ModBridge;

/// <summary>
/// The rules of one group as their own movable window, for the button in the group's header.
/// Changes made here are passed on to the rules page.
/// </summary>
internal static class GroupWindow
{
    /// <summary>
    /// Changed marks a stepper value that differs from the rule's default, Normal one that equals
    /// it, and Dim is used for descriptions.
    /// </summary>
    private static readonly Color Changed = new(1f, 0.82f, 0.45f);
    private static readonly Color Normal = new(0.97f, 0.94f, 0.89f);
    private static readonly Color Dim = new(0.8f, 0.76f, 0.7f);
    /// <summary>
    /// Filled on each Open and emptied when the window closes, so it only holds closures for the
    /// window currently shown.
    /// </summary>
    private static readonly List<Action> Refreshers = new();
    private static UiScope _scope = null!;
    private static UiWindow? _win;
    private static string? _key;

    // True while a widget is being filled in from a rule rather than by the player, so the
    // change it reports back is not read as a choice.
    private static bool _refreshing;

    /// <summary>Clears the window when a match begins, in case one was left open.</summary>
    internal static void Install(UiScope scope)
    {
        _scope = scope;
        ModCore.ModCore.Match.Started += Close;
    }

    /// <summary>Opens or closes the window beside the heading the player picked.</summary>
    internal static void Toggle(LobbyGroup? heading)
    {
        if (heading == null)
            return;
        // Clicking the heading whose window is already open just closes it. Clicking a different
        // heading closes the old window and opens the new one.
        var toggling = _win != null && _key == heading.Key;
        Close();
        if (!toggling)
            Open(heading);
    }

    /// <summary>Closes the window, if open.</summary>
    internal static void Close() => _win?.Close();

    private static void Open(LobbyGroup heading)
    {
        var rules = LobbyRulesScreen.Others(heading.Rules.Where(LobbyRulesScreen.CanShow).ToList());
        if (rules.Count == 0 || _scope == null)
            return;
        Refreshers.Clear();
        _key = heading.Key;
        _win = _scope.Custom.Window(w =>
        {
            // The height is 150 plus 78 per rule, capped at 780. For example, 3 rules give 384, 8
            // give 774, and 9 would give 852, so they are capped at 780.
            w.Title(heading.Title).Size(560f, Mathf.Min(780f, 150f + rules.Count * 78f))
                .Position(120f, 60f).Draggable().Closable();
            w.OnClose(() =>
            {
                _win = null;
                _key = null;
                Refreshers.Clear();
            });
            w.Body.Spacing(4f);
            var status = w.Body.Paragraph("");
            Refreshers.Add(() =>
            {
                if (status == null)
                    return;
                // The status line reads nothingNow when no rule is visible. It stays empty when at
                // least one rule is editable, and otherwise reads hostOnly.
                status.Value = !rules.Any(r => r.Visible) ? Tx.T("rules.nothingNow")
                    : rules.Any(r => r.Editable) ? "" : Tx.T("rules.hostOnly");
            });
            w.Body.Scroll(c =>
            {
                c.Spacing(4f);
                foreach (var rule in rules)
                    Add(c, rule, LobbyRulesScreen.WindowLabel(rule, heading));
            })?.FillWidth().FillHeight();
        });
        // If the window could not be built, the key and any closures added during the build are
        // dropped.
        if (_win == null)
        {
            _key = null;
            Refreshers.Clear();
            return;
        }
        Refresh();
    }

    private static void Add(UiContainer c, ILobbyRule rule, string label)
    {
        var parts = new List<UiElement>();
        switch (rule)
        {
            case LobbyRule<bool> b:
            {
                var t = c.Toggle(label, b.Live, v =>
                {
                    // Ignores the change the toggle reports when Refresh sets it, so a refresh
                    // never writes back to the rule.
                    if (_refreshing)
                        return;
                    b.TrySet(v);
                    LobbyRulesScreen.Refresh();
                });
                parts.Add(t);
                Refreshers.Add(() => t?.Set(b.Live).Interactable(b.Editable));
                break;
            }
            // Int rules without choices fall through to the stepper case below.
            case LobbyRule<int> i when i.Choices != null:
            {
                UiDropdown? d = null;
                parts.Add(c.Row(r =>
                {
                    r.Spacing(6f);
                    r.Text(label)?.FillWidth();
                    d = r.Dropdown(i.Choices, i.Live, n =>
                    {
                        if (_refreshing)
                            return;
                        i.TrySet(n);
                        LobbyRulesScreen.Refresh();
                    })?.FixedW(220f);
                })?.Height(34));
                Refreshers.Add(() => d?.Set(i.Live).Interactable(i.Editable));
                break;
            }
            case LobbyRule<int> i:
            {
                UiButton? dec = null, inc = null, reset = null;
                UiText? value = null;
                parts.Add(c.Row(r =>
                {
                    r.Spacing(4f);
                    r.Text(label)?.FillWidth();
                    dec = r.Button("-", () => Step(i, -i.Step))?.FixedW(36f);
                    value = r.Text("")?.FixedW(70f);
                    inc = r.Button("+", () => Step(i, i.Step))?.FixedW(36f);
                    reset = r.Button(Tx.T("rules.default"), () =>
                    {
                        i.TrySet(i.Default);
                        LobbyRulesScreen.Refresh();
                    })?.FixedW(110f);
                })?.Height(32));
                Refreshers.Add(() =>
                {
                    if (value != null)
                    {
                        value.Value = i.Live.ToString(CultureInfo.InvariantCulture);
                        value.Color(i.Live == i.Default ? Normal : Changed);
                    }
                    dec?.Interactable(i.Editable);
                    inc?.Interactable(i.Editable);
                    reset?.Interactable(i.Editable);
                });
                break;
            }
            default:
                // Rules of any other type get no row, no subscription and no refresher.
                return;
        }
        if (!string.IsNullOrWhiteSpace(rule.Description))
            parts.Add(c.Paragraph(rule.Description)?.Size(16f).Color(Dim));
        LobbyRulesScreen.Subscribe(rule);
        // Shows or hides the label row and its description together, and only touches SetActive
        // when the state actually differs.
        Refreshers.Add(() =>
        {
            foreach (var part in parts)
                if (part?.Root != null && part.Root.gameObject.activeSelf != rule.Visible)
                    part.Root.gameObject.SetActive(rule.Visible);
        });
    }

    private static void Step(LobbyRule<int> rule, int delta)
    {
        // For example, with Live 9, Step 5 and Max 10, next is clamped to 10. With Live already at
        // 10, next stays 10, so TrySet is skipped but the page is still refreshed.
        var next = Math.Clamp(rule.Live + delta, rule.Min, rule.Max);
        if (next != rule.Live)
            rule.TrySet(next);
        LobbyRulesScreen.Refresh();
    }

    /// <summary>Brings the window's own widgets up to the rules, alongside the page if it is open.</summary>
    internal static void Refresh()
    {
        // Returns at once if a refresh is already running, so a refresh started from inside a
        // refresher cannot nest.
        if (_win == null || _refreshing)
            return;
        _refreshing = true;
        try
        {
            // One row failing to update must not stop the rows that follow it.
            foreach (var r in Refreshers)
                try { r(); }
                catch (Exception e) { Plugin.Log.LogWarning($"could not update a lobby rules window row: {e.Message}"); }
        }
        finally
        {
            // Clearing the flag in finally keeps player input working even if the loop throws.
            _refreshing = false;
        }
    }
}
