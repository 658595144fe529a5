/*
 * Looks up ModBridge's UI strings. A ModCore text under "modbridge." plus the key wins over the
 * built-in table, in the player's language or else English, and string.Format then fills in the
 * arguments.
 */
using System.Collections.Generic;

namespace MelsaNex.ModBridge;

/// <summary>The mod's texts: a translation that a mod gave for the player's language, else English.</summary>
internal static class Tx
{
    /// <summary>
    /// Used only when ModCore has no text for the key; a key missing here as well makes T throw.
    /// </summary>
    private static readonly Dictionary<string, string> English = new()
    {
        ["rules.nothingNow"] = "No rule of this group applies right now.",
        ["rules.hostOnly"] = "Only the host can change these rules.",
        ["rules.default"] = "Default",
        ["hotkeys.block"] = "Mod hotkeys",
        ["hotkeys.all"] = "All hotkeys",
        ["hotkeys.default"] = "Reset to defaults",
        ["hotkeys.clash"] = "{0}: {1} clashes with {2}",
        ["hotkeys.noClash"] = "No hotkeys clash.",
    };

    public static string T(string key, params object[] args) =>
        string.Format(ModCore.ModCore.Texts.Get("modbridge." + key) ?? English[key], args);
}
