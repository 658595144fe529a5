using System.Collections.Generic;
using System.Linq;
using MelsaNex.ModCore;
using MelsaNex.UiKit;
using MelsaNex.UiKit.Native;

namespace MelsaNex.ModBridge;

/// <summary>The options tab's hotkeys block.</summary>
internal static class HotkeysScreen
{
    private static readonly Dictionary<Hotkey, SettingsRowHandle> Rows = new();
    private static UiScope _scope = null!;
    private static SettingsBlockHandle? _block;
    private static SettingsRowHandle? _clashes;

    public static void Install(UiScope scope)
    {
        _scope = scope;
        // No block is made until a hotkey exists, and the language handler rebuilds only a block
        // that exists.
        if (ModCore.ModCore.Hotkeys.All.Count > 0)
            Rebuild();
        // In case one is added later, with a row for it.
        ModCore.ModCore.Hotkeys.Added += _ => Rebuild();
        ModCore.ModCore.Texts.LanguageChanged += () => { if (_block != null) Rebuild(); };
        // A chord changed, keep its row in step.
        ModCore.ModCore.Hotkeys.Changed += h =>
        {
            if (Rows.TryGetValue(h, out var row))
                row.SetText(Caption(h));
            // Any change can make or clear a clash with other hotkeys, so the whole text is
            // redone.
            _clashes?.SetText(ClashText());
        };
    }

    private static void Rebuild()
    {
        // Rows are rebuilt from scratch each time, so the old handles go with the old block.
        _block?.Dispose();
        Rows.Clear();
        _block = _scope.Native.Settings.AddBlock("modbridge.hotkeys", SettingsPage.ModOptions,
            Tx.T("hotkeys.block"), 1000);
        if (_block == null)
            return;
        string? current = null;
        // Grouped by mod, mods in the order they first appear, so that each mod gets one header.
        foreach (var h in ModCore.ModCore.Hotkeys.All.GroupBy(k => k.ModId).SelectMany(g => g))
        {
            // A header is written whenever the mod differs from the previous hotkey's.
            if (h.ModId != current)
            {
                current = h.ModId;
                _block.AddHeader(h.ModName);
            }
            // Declared first so the click handler can reach its own row.
            SettingsRowHandle? row = null;
            row = _block.AddKey(h.Title, Caption(h), () =>
            {
                row?.SetText("...");
                h.Capture(_ => row?.SetText(Caption(h)));
            });
            if (row != null)
                Rows[h] = row;
        }
        _block.AddButton(Tx.T("hotkeys.all"), Tx.T("hotkeys.default"), () =>
        {
            foreach (var h in ModCore.ModCore.Hotkeys.All)
                h.Reset();
        });
        _clashes = _block.AddInfo(ClashText());
    }

    private static string ClashText()
    {
        var lines = new List<string>();
        foreach (var h in ModCore.ModCore.Hotkeys.All)
        {
            var others = h.Clashes();
            if (others.Count > 0)
                lines.Add(Tx.T("hotkeys.clash", h.Keys, h.Title, string.Join(", ", others)));
        }
        return lines.Count == 0 ? Tx.T("hotkeys.noClash") : string.Join("\n", lines);
    }

    private static string Caption(Hotkey h) => string.IsNullOrEmpty(h.Keys) ? "-" : h.Keys;
}
