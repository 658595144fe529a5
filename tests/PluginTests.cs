/*
 * Starts the plugin against the shared ModCore registries and UiKit menus and checks what a player
 * would see: civilization entries, the hotkeys block and lobby-group windows. Each test registers
 * some items before Start and more after it, so both existing and later additions are checked.
 * Static state such as the language carries over between tests.
 */
using System.Linq;
using MelsaNex.ModBridge;
using MelsaNex.ModCore;
using MelsaNex.UiKit;
using UnityEngine;
using Xunit;
using static MelsaNex.ModCore.ModCore;

namespace ModBridge.Tests;

/// <summary>ModCore and the game's menus are static, so the jobs share one class and run in turn.</summary>
public class PluginTests
{
    private static readonly UiScope Ui = new();

    private static void Start() => new GameObject().AddComponent<Plugin>();

    [Fact]
    public void CivilizationEntriesFollowTheRegistryAndTheLanguage()
    {
        Texts.Add("en", "t.aztecs", "Aztecs");
        Texts.Add("de", "t.aztecs", "Azteken");
        Texts.Add("en", "t.celts", "Celts");
        Civilizations.Add(new ModCivilization(1, "t.aztecs"));
        Start();
        var britons = new ModCivilization(2, "t.britons");
        Civilizations.Add(britons);
        Civilizations.Add(new ModCivilization(3, "t.celts"));
        Civilizations.Remove(britons);
        // Celts has no de text, so TextRegistry.Get falls back to English, and the removed Britons
        // leaves no entry.
        Texts.SetLanguage("de");
        Assert.Equal(new[] { "Azteken", "Celts" }, Ui.Native.Rules.Civilizations.Select(c => c.Text));
    }

    [Fact]
    public void HotkeysBlockHasOneHeaderPerModAndFollowsCaptureClashAndReset()
    {
        Hotkeys.Add(new Hotkey("a", "Mod A", "Show grid", "G"));
        Start();
        Hotkeys.Add(new Hotkey("b", "Mod B", "Open routes", "R"));
        Hotkeys.Add(new Hotkey("a", "Mod A", "Hide fog", "H"));
        var rows = Ui.Native.Settings.Blocks.Single().Rows;
        // Hide fog, added last, sits under the Mod A header; the last two rows are the reset row
        // and the clash line.
        Assert.Equal(new[] { "Mod A", "Show grid", "Hide fog", "Mod B", "Open routes", "All hotkeys", "" }, rows.Select(r => r.Label));

        // The row shows "..." until the next Press binds R, which Open routes already holds.
        rows[2].Click();
        Assert.Equal("...", rows[2].Text);
        Hotkeys.Press("R");
        Assert.Equal("R", rows[2].Text);
        Assert.Contains("R: Hide fog clashes with Open routes", rows[6].Text);
        rows[5].Click();
        Assert.Equal(("H", "No hotkeys clash."), (rows[2].Text, rows[6].Text));
    }

    [Fact]
    public void GroupHeadingTogglesAWindowWhoseWidgetsChangeTheRules()
    {
        var walls = new LobbyRule<bool>("Siege: Walls", false) { ModId = "s", Description = "Slow." };
        // Starting at 5, one plus press with Step 2 would reach 7, so the expected 6 is Max.
        var turns = new LobbyRule<int>("Siege: Turns", 5) { ModId = "s", Min = 1, Max = 6, Step = 2, VisibleIf = () => walls.Live };
        var pace = new LobbyRule<int>("Pace", 0) { ModId = "s", Choices = new[] { "Slow", "Fast" } };
        var group = new LobbyGroup("siege", "Siege");
        group.Rules.AddRange(new ILobbyRule[] { walls, turns, pace, new LobbyRule<bool>("Own", true), new LobbyRule<string>("Text", "") { ModId = "s" } });
        Lobby.IsHost = true;
        Lobby.Add(group);
        Start();
        Lobby.Add(new LobbyGroup("empty", "Empty"));
        Ui.Native.Rules.Headings.First(h => h.Label == "Empty").Click();
        Assert.Empty(Ui.Custom.Open);

        var heading = Ui.Native.Rules.Headings.First(h => h.Label == "Siege");
        heading.Click();
        var window = Ui.Custom.Open.Single();
        var rows = ((UiContainer)window.Body.Children[1]).Children;
        var (toggle, stepper) = ((UiToggle)rows[0], (UiContainer)rows[2]);
        // The Walls toggle comes first with its "Siege: " prefix dropped, and the turns stepper
        // third, hidden while walls is off.
        Assert.Equal(("Siege", 4, "Walls", false), (window.Heading, rows.Count, toggle.Label, stepper.Root.gameObject.activeSelf));
        toggle.Pick(true);
        Assert.True(walls.Live && stepper.Root.gameObject.activeSelf);
        ((UiButton)stepper.Children[3]).Click();
        Assert.Equal((6, "6"), (turns.Live, ((UiText)stepper.Children[2]).Value));
        var dropdown = (UiDropdown)((UiContainer)rows[3]).Children[1];
        dropdown.Pick(1);
        var picked = pace.Live;
        // A change made on the rule itself must reach the dropdown.
        pace.TrySet(0);
        Assert.Equal((1, 0), (picked, dropdown.Value));

        heading.Click();
        Assert.Empty(Ui.Custom.Open);
        // As a guest the window opens with the host-only notice and locked widgets, and a match
        // start closes it.
        Lobby.IsHost = false;
        heading.Click();
        window = Ui.Custom.Open.Single();
        var editable = ((UiContainer)window.Body.Children[1]).Children[0].IsInteractable;
        Assert.Equal(("Only the host can change these rules.", false), (((UiText)window.Body.Children[0]).Value, editable));
        Match.Start();
        Assert.Empty(Ui.Custom.Open);
    }
}
