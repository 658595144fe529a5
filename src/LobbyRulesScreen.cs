using System;
using System.Collections.Generic;
using System.Linq;
using MelsaNex.ModCore;
using MelsaNex.UiKit;

namespace MelsaNex.ModBridge;

/// <summary>The rule menu's side of the group windows: each group's heading and its button.</summary>
internal static class LobbyRulesScreen
{
    private static readonly HashSet<ILobbyRule> Subscribed = new();

    /// <summary>Groups registered before install get a heading here, later ones through Added.</summary>
    public static void Install(UiScope scope)
    {
        foreach (var group in ModCore.ModCore.Lobby.All)
            AddHeading(scope, group);
        ModCore.ModCore.Lobby.Added += group => AddHeading(scope, group);
    }

    private static void AddHeading(UiScope scope, LobbyGroup group) =>
        scope.Native.Rules.AddHeading(group.Title, () => GroupWindow.Toggle(group));

    /// <summary>Only these rule types have a widget.</summary>
    public static bool CanShow(ILobbyRule rule) => rule is LobbyRule<bool> or LobbyRule<int>;

    /// <summary>The mods' rules: the game's own (no ModId) are on its rule menu already.</summary>
    public static List<ILobbyRule> Others(List<ILobbyRule> rules) => rules.Where(r => r.ModId != null).ToList();

    /// <summary>The title without the group's name, which the window's title gives.</summary>
    public static string WindowLabel(ILobbyRule rule, LobbyGroup heading)
    {
        var prefix = heading.Title + ": ";
        return rule.Title.StartsWith(prefix, StringComparison.Ordinal) ? rule.Title[prefix.Length..] : rule.Title;
    }

    /// <summary>Once per rule, so that a change made anywhere reaches the window.</summary>
    public static void Subscribe(ILobbyRule rule)
    {
        if (Subscribed.Add(rule))
            rule.Changed += Refresh;
    }

    public static void Refresh() => GroupWindow.Refresh();
}
