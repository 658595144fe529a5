// The host's part: the game, BepInEx, other mods and the player; prints the menus in place of the screen.
using System;
using System.Linq;
using MelsaNex.ModBridge;
using MelsaNex.ModCore;
using MelsaNex.UiKit;
using UnityEngine;
using static MelsaNex.ModCore.ModCore;

// The English name serves as both text key and English text, and the French text goes under the
// same key, so DisplayName follows the language.
foreach (var (id, en, fr) in new[] { (1, "Nords", "Nordiques"), (2, "Moors", "Maures") })
{
    Texts.Add("en", en, en);
    Texts.Add("fr", en, fr);
    Civilizations.Add(new ModCivilization(id, en));
}
// Tx.T reads keys with the "modbridge." prefix, so this French text replaces the built-in "Mod
// hotkeys" heading.
Texts.Add("fr", "modbridge.hotkeys.block", "Raccourcis des mods");
Hotkeys.Add(new Hotkey("maps", "Better Maps", "Show grid", "G"));
Hotkeys.Add(new Hotkey("routes", "Trade Routes", "Open routes", "R"));
// R is already bound to Open routes, so these two clash.
Hotkeys.Add(new Hotkey("maps", "Better Maps", "Hide fog", "R"));
var war = new LobbyGroup("war", "Warfare");
var sieges = new LobbyRule<bool>("Warfare: Sieges", true) { ModId = "war", Description = "Cities can be besieged." };
war.Rules.AddRange(new ILobbyRule[] { sieges,
    new LobbyRule<int>("Warfare: Pace", 1) { ModId = "war", Choices = new[] { "Slow", "Normal", "Fast" } },
    new LobbyRule<int>("Warfare: Siege turns", 3) { ModId = "war", Min = 1, Max = 9, Step = 1, VisibleIf = () => sieges.Live },
    new LobbyRule<bool>("Barbarians", true) });
Lobby.Add(war);
Lobby.IsHost = true;

// Started after these registrations; the civilization and hotkey below arrive while it runs.
new GameObject().AddComponent<Plugin>();
Civilizations.Add(new ModCivilization(3, "Incas"));
// An empty chord never clashes, since Clashes compares only non-empty keys.
Hotkeys.Add(new Hotkey("routes", "Trade Routes", "Next route", ""));

// The player rebinds a hotkey, picks French, opens the group's window and turns sieges off.
var ui = new UiScope();
// The click starts a capture, so the next Press rebinds Show grid from G to Ctrl+G.
ui.Native.Settings.Blocks.Single().Rows.First(r => r.Label == "Show grid").Click();
Hotkeys.Press("Ctrl+G");
Texts.SetLanguage("fr");
// Read after the switch, because a menu line's Label is fixed when the line is added.
var block = ui.Native.Settings.Blocks.Single();
ui.Native.Rules.Headings.Single().Click();
var window = ui.Custom.Open.Single();
var rows = ((UiContainer)window.Body.Children[1]).Children;
((UiToggle)rows[0]).Pick(false);

Console.WriteLine("Civilizations: " + string.Join(", ", ui.Native.Rules.Civilizations.Select(c => c.Text)));
Console.WriteLine(block.Label + ":");
foreach (var row in block.Rows)
    Console.WriteLine($"  {row.Label,-12} {row.Text.Replace("\n", "\n".PadRight(16))}");
Console.WriteLine(window.Heading + ": " + Show(window.Body.Children[0]));
foreach (var e in rows)
    Console.WriteLine("  " + Show(e));

static string Show(UiElement e) => (e switch
{
    UiText t => t.Value,
    UiToggle t => $"[{(t.Value ? "x" : " ")}] {t.Label}",
    UiDropdown d => $"<{d.Choices[d.Value]}>",
    UiContainer c => string.Join(" ", c.Children.Select(Show)),
    _ => $"({e.Label})",
}) + (e.Root.gameObject.activeSelf ? "" : " (hidden)") + (e.IsInteractable ? "" : " (locked)");
