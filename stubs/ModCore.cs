// Stand-in for ModCore, the registry that other mods fill and the game feeds, with no game behind it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNex.ModCore;

public static class ModCore
{
    public static Registry<ModCivilization> Civilizations { get; } = new();
    public static HotkeyRegistry Hotkeys { get; } = new();
    public static TextRegistry Texts { get; } = new();
    public static LobbyRegistry Lobby { get; } = new();
    public static MatchEvents Match { get; } = new();
}

public class Registry<T>
{
    private readonly List<T> _all = new();
    public IReadOnlyList<T> All => _all;
    public event Action<T>? Added;
    public event Action<T>? Removed;

    public void Add(T item) { _all.Add(item); Added?.Invoke(item); }
    public void Remove(T item) { if (_all.Remove(item)) Removed?.Invoke(item); }
}

public class ModCivilization
{
    public ModCivilization(int id, string nameKey) => (Id, NameKey) = (id, nameKey);
    public int Id { get; }
    public string NameKey { get; }
    public string DisplayName => ModCore.Texts.Get(NameKey) ?? NameKey;
}

public class TextRegistry
{
    private readonly Dictionary<(string, string), string> _texts = new();
    private string _language = "en";
    public event Action? LanguageChanged;

    public void Add(string language, string key, string text) => _texts[(language, key)] = text;

    public string? Get(string key) =>
        _texts.TryGetValue((_language, key), out var text) || _texts.TryGetValue(("en", key), out text) ? text : null;

    public void SetLanguage(string language) { _language = language; LanguageChanged?.Invoke(); }
}

public class Hotkey
{
    private readonly string _default;

    public Hotkey(string modId, string modName, string title, string keys) =>
        (ModId, ModName, Title, Keys, _default) = (modId, modName, title, keys, keys);

    public string ModId { get; }
    public string ModName { get; }
    public string Title { get; }
    public string Keys { get; private set; }

    /// <summary>The next chord the game reports becomes Keys, then goes to done.</summary>
    public void Capture(Action<string> done) => ModCore.Hotkeys.Waiting = chord => { SetKeys(chord); done(chord); };
    public void Reset() => SetKeys(_default);

    public List<string> Clashes() =>
        ModCore.Hotkeys.All.Where(h => h != this && Keys != "" && h.Keys == Keys).Select(h => h.Title).ToList();

    private void SetKeys(string keys)
    {
        if (keys == Keys)
            return;
        Keys = keys;
        ModCore.Hotkeys.OnChanged(this);
    }
}

public class HotkeyRegistry : Registry<Hotkey>
{
    internal Action<string>? Waiting;
    public event Action<Hotkey>? Changed;
    internal void OnChanged(Hotkey hotkey) => Changed?.Invoke(hotkey);

    /// <summary>The game's key input.</summary>
    public void Press(string chord)
    {
        var waiting = Waiting;
        Waiting = null;
        waiting?.Invoke(chord);
    }
}

public class LobbyRegistry : Registry<LobbyGroup>
{
    /// <summary>Set by the game.</summary>
    public bool IsHost { get; set; }
}

public class LobbyGroup
{
    public LobbyGroup(string key, string title) => (Key, Title) = (key, title);
    public string Key { get; }
    public string Title { get; }
    public List<ILobbyRule> Rules { get; } = new();
}

public interface ILobbyRule
{
    string Title { get; }
    string Description { get; }
    string? ModId { get; }
    bool Visible { get; }
    bool Editable { get; }
    event Action? Changed;
}

public class LobbyRule<T> : ILobbyRule
{
    public LobbyRule(string title, T @default) => (Title, Default, Live) = (title, @default, @default);
    public string Title { get; }
    public T Default { get; }
    public T Live { get; private set; }
    public string Description { get; set; } = "";
    public string? ModId { get; set; }
    public T Min { get; set; } = default!;
    public T Max { get; set; } = default!;
    public T Step { get; set; } = default!;
    public IReadOnlyList<string>? Choices { get; set; }
    public Func<bool>? VisibleIf { get; set; }
    public bool Visible => VisibleIf?.Invoke() ?? true;
    public bool Editable => ModCore.Lobby.IsHost;
    public event Action? Changed;

    public bool TrySet(T value)
    {
        if (!Editable)
            return false;
        Live = value;
        Changed?.Invoke();
        return true;
    }
}

public class MatchEvents
{
    public event Action? Started;
    /// <summary>Called by the game when a match begins.</summary>
    public void Start() => Started?.Invoke();
}
