using System.Collections.Generic;
using MelsaNex.ModCore;
using MelsaNex.UiKit;
using MelsaNex.UiKit.Native;

namespace MelsaNex.ModBridge;

/// <summary>The rule menu's civilization dropdown, kept to what other mods registered.</summary>
internal static class CivilizationEntries
{
    private static readonly Dictionary<int, RulesCivilizationHandle> Entries = new();
    private static UiScope _scope = null!;

    /// <summary>
    /// Mirrors the registry into the native list: a mod's civilization becomes
    /// a dropdown entry while it stays registered, and the entries are rebuilt
    /// when the language changes.
    /// </summary>
    public static void Install(UiScope scope)
    {
        _scope = scope;
        // Civilizations registered before install get entries here; later ones come through Added.
        foreach (var civ in ModCore.ModCore.Civilizations.All)
            Add(civ);
        ModCore.ModCore.Civilizations.Added += Add;
        ModCore.ModCore.Civilizations.Removed += Remove;
        ModCore.ModCore.Texts.LanguageChanged += () =>
        {
            foreach (var civ in ModCore.ModCore.Civilizations.All)
                Add(civ);
        };
    }

    private static void Add(ModCivilization civ)
    {
        // Replacing instead of adding lets the language handler re-add every civilization to
        // refresh its name without duplicating entries.
        if (Entries.Remove(civ.Id, out var old))
            old.Dispose();
        var entry = _scope.Native.Rules.AddCivilization(civ.Id, civ.DisplayName);
        // A null entry is not tracked, so Remove then does nothing for that id.
        if (entry != null)
            Entries[civ.Id] = entry;
    }

    private static void Remove(ModCivilization civ)
    {
        if (Entries.Remove(civ.Id, out var entry))
            entry.Dispose();
    }
}
