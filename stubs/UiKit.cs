// Stand-in for UiKit, the UI kit with the game's menus: plain objects that hold what they are given and take clicks.
using System;
using System.Collections.Generic;
using MelsaNex.UiKit.Custom;
using MelsaNex.UiKit.Native;
using UnityEngine;

namespace MelsaNex.UiKit
{
    /// <summary>The game has one set of menus and one canvas, which every scope shares.</summary>
    public class UiScope
    {
        private static readonly NativeUi TheNative = new();
        private static readonly CustomUi TheCustom = new();
        public NativeUi Native => TheNative;
        public CustomUi Custom => TheCustom;
    }

    public class UiElement
    {
        public Transform Root { get; } = new GameObject().transform;
        public string Label { get; internal set; } = "";
        public bool IsInteractable { get; private set; } = true;
        public Color Tint { get; private set; }

        // Layout and type size are the renderer's.
        public UiElement FillWidth() => this;
        public UiElement FillHeight() => this;
        public UiElement Height(float height) => this;
        public UiElement Size(float size) => this;
        public UiElement Color(Color color) { Tint = color; return this; }
        public UiElement Interactable(bool on) { IsInteractable = on; return this; }
    }

    public static class UiLayout { public static T FixedW<T>(this T element, float width) where T : UiElement => element; }

    public class UiText : UiElement { public string Value { get; set; } = ""; }

    public class UiButton : UiElement
    {
        internal Action? OnClick;
        /// <summary>The player's click.</summary>
        public void Click() { if (IsInteractable) OnClick?.Invoke(); }
    }

    /// <summary>As in Unity, each new value is reported to the change action.</summary>
    public class UiInput<T> : UiElement
    {
        internal Action<T>? OnChange;
        public T Value { get; internal set; } = default!;

        public UiInput<T> Set(T value)
        {
            if (!EqualityComparer<T>.Default.Equals(Value, value))
                OnChange?.Invoke(Value = value);
            return this;
        }

        public void Pick(T value) { if (IsInteractable) Set(value); }
    }

    public class UiToggle : UiInput<bool> { }

    public class UiDropdown : UiInput<int> { public IReadOnlyList<string> Choices { get; internal set; } = Array.Empty<string>(); }

    public class UiContainer : UiElement
    {
        public List<UiElement> Children { get; } = new();

        public UiContainer Spacing(float spacing) => this;
        public UiText Paragraph(string text) => Text(text);
        public UiText Text(string text) => Add(new UiText { Value = text });
        public UiButton Button(string label, Action onClick) => Add(new UiButton { Label = label, OnClick = onClick });
        public UiToggle Toggle(string label, bool value, Action<bool> onChange) =>
            Add(new UiToggle { Label = label, Value = value, OnChange = onChange });
        public UiDropdown Dropdown(IReadOnlyList<string> choices, int index, Action<int> onChange) =>
            Add(new UiDropdown { Choices = choices, Value = index, OnChange = onChange });
        public UiContainer Row(Action<UiContainer> build) => Add(new UiContainer(), build);
        public UiContainer Scroll(Action<UiContainer> build) => Row(build);

        private T Add<T>(T element, Action<T>? build = null) where T : UiElement
        {
            Children.Add(element);
            build?.Invoke(element);
            return element;
        }
    }
}

namespace MelsaNex.UiKit.Custom
{
    public class CustomUi
    {
        public List<UiWindow> Open { get; } = new();

        public UiWindow? Window(Action<UiWindow> build)
        {
            var window = new UiWindow { Ui = this };
            build(window);
            Open.Add(window);
            return window;
        }
    }

    public class UiWindow
    {
        internal CustomUi Ui = null!;
        private Action? _onClose;

        public string Heading { get; private set; } = "";
        public float Height { get; private set; }
        public UiContainer Body { get; } = new();

        public UiWindow Title(string title) { Heading = title; return this; }
        public UiWindow Size(float width, float height) { Height = height; return this; }
        public UiWindow Position(float x, float y) => this;
        public UiWindow Draggable() => this;
        public UiWindow Closable() => this;
        public void OnClose(Action onClose) => _onClose = onClose;

        /// <summary>Also the player's close.</summary>
        public void Close() { if (Ui.Open.Remove(this)) _onClose?.Invoke(); }
    }
}

namespace MelsaNex.UiKit.Native
{
    public class NativeUi
    {
        public RulesMenu Rules { get; } = new();
        public SettingsMenu Settings { get; } = new();
    }

    /// <summary>A line that a mod put into a game menu.</summary>
    public class MenuLine : IDisposable
    {
        private Action _remove = null!;
        private Action? _onClick;

        internal static T Add<T>(List<T> menu, string label, string text = "", Action? onClick = null) where T : MenuLine, new()
        {
            var line = new T { Label = label, Text = text, _onClick = onClick };
            line._remove = () => menu.Remove(line);
            menu.Add(line);
            return line;
        }

        public string Label { get; private set; } = "";
        public string Text { get; private set; } = "";
        public void SetText(string text) => Text = text;
        public void Click() => _onClick?.Invoke();
        public void Dispose() => _remove();
    }

    public class RulesCivilizationHandle : MenuLine { }
    public class SettingsRowHandle : MenuLine { }

    public class SettingsBlockHandle : MenuLine
    {
        public List<SettingsRowHandle> Rows { get; } = new();
        public void AddHeader(string title) => AddButton(title, "", null);
        public SettingsRowHandle AddKey(string title, string text, Action onClick) => AddButton(title, text, onClick);
        public SettingsRowHandle AddButton(string label, string text, Action? onClick) => Add(Rows, label, text, onClick);
        public SettingsRowHandle AddInfo(string text) => AddButton("", text, null);
    }

    public class RulesMenu
    {
        public List<RulesCivilizationHandle> Civilizations { get; } = new();
        public List<MenuLine> Headings { get; } = new();

        public RulesCivilizationHandle? AddCivilization(int id, string name) => MenuLine.Add(Civilizations, id.ToString(), name);
        public void AddHeading(string title, Action onButton) => MenuLine.Add(Headings, title, "", onButton);
    }

    public enum SettingsPage { ModOptions }

    public class SettingsMenu
    {
        public List<SettingsBlockHandle> Blocks { get; } = new();

        public SettingsBlockHandle? AddBlock(string id, SettingsPage page, string title, int order) => MenuLine.Add(Blocks, title);
    }
}
