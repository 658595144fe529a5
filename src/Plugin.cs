using BepInEx;
using BepInEx.Logging;
using MelsaNex.UiKit;

namespace MelsaNex.ModBridge;

/// <summary>The mod's start: BepInEx loads it, and Awake joins what mods register to the game's menus.</summary>
[BepInPlugin("melsanex.modbridge", "ModBridge", "1.0.0")]
public class Plugin : BaseUnityPlugin
{
    internal static ManualLogSource Log = null!;

    private void Awake()
    {
        Log = Logger;
        var scope = new UiScope();
        CivilizationEntries.Install(scope);
        HotkeysScreen.Install(scope);
        LobbyRulesScreen.Install(scope);
        GroupWindow.Install(scope);
    }
}
