/*
 * Turns one typed line into an action on the running scene: stepping or running the Player,
 * sending NGUI press messages to a named button, simulating a touch or key release, broadcasting
 * OnApplicationPause, or printing a text view of the screen. Execute picks the action by the first
 * word and reports unreadable arguments instead of throwing. Show walks the displayed panels
 * through Describe, which recurses through active children, and both print labels and colours on
 * one line each through Text and Format.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Helpers;
using UnityEngine;

/// <summary>
/// The typed commands: frames, NGUI's presses, touches, keys and the app going to the background;
/// `show` stands in for the renderer.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Returns false once the game should end.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        // Splits on spaces only and drops empty pieces, so "  tap  1 2" gives three words and a
        // blank or all-space line gives none.
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // An empty line maps to the empty-string case and does nothing, but still reaches the
            // Quitting check at the end.
            switch (words.Length == 0 ? string.Empty : words[0])
            {
                case "":
                    break;
                case "wait":
                    // Invariant culture makes "0.5" parse the same on every machine; a missing or
                    // non-numeric argument throws and is caught below.
                    Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "press":
                    Press(words[1], output);
                    break;
                case "tap":
                    var point = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                    // X and Y are world coordinates at z 0, turned into a screen point by the
                    // camera named MainCamera.
                    Input.SimulateTouch(CameraHelper.Current.WorldToScreenPoint(point));
                    Player.Step();
                    break;
                case "key":
                    // Case is ignored, so "escape" and "Escape" both work; an unknown name throws
                    // ArgumentException, which is reported below.
                    Input.SimulateKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Player.Step();
                    break;
                case "pause":
                case "resume":
                    Player.Broadcast("OnApplicationPause", words[0] == "pause");
                    Player.Step();
                    break;
                case "show":
                    Show(output);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("Unknown command: {0}", line);
                    break;
            }
        }
        catch (Exception ex)
        {
            // Only errors from reading the arguments (bad numbers, missing words, unknown key
            // names) become a message; any other exception is rethrown with its stack, and an
            // ArgumentException raised deeper inside a command is reported the same way.
            if (!(ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException))
                throw;
            output.WriteLine("Cannot read: {0}", line);
        }
        // A command that sets Player.Quitting also ends the read loop in Main.
        return !Player.Quitting;
    }

    /// <summary>
    /// As NGUI's camera does: the button gets OnPress(true), then a frame later OnPress(false).
    /// </summary>
    static void Press(string name, TextWriter output)
    {
        // Exact, case-sensitive match on the object's name; if several buttons share a name, the
        // first one Finder returns is used.
        var button = Finder.FindObjectsOfType<GameButton>().FirstOrDefault(i => i.name == name);
        // A button with no UIButton counts as enabled.
        var uiButton = button == null ? null : button.GetComponent<UIButton>();
        if (button == null)
            output.WriteLine("No button {0} on screen", name);
        else if (uiButton != null && !uiButton.isEnabled)
            output.WriteLine("{0} is disabled", name);
        else
        {
            // Press and release each get their own Player.Step, so they land on separate steps.
            button.gameObject.SendMessage("OnPress", true);
            Player.Step();
            button.gameObject.SendMessage("OnPress", false);
            Player.Step();
        }
    }

    static void Show(TextWriter output)
    {
        var game = Engine.Game;
        // Prints "none" when no level is set or the level is inactive.
        var level = game.ActiveLevel != null && game.ActiveLevel.Active ? game.ActiveLevel.Id.ToString() : "none";
        // Darkness is the alpha of the Darkness widget's colour with two decimals; Scene builds it
        // with alpha 0.
        output.WriteLine("state {0}, level {1}, score {2}, darkness {3:F2}", game.State, level, game.GameData.Score, Engine.PanelManager.Darkness.GetComponent<UIWidget>().color.a);

        foreach (var panel in Finder.FindObjectsOfType<TweenPanel>().Where(i => i.Displayed))
        {
            output.WriteLine(panel.name);
            Describe(panel.transform, output, "  ");
        }

        foreach (var label in Engine.InterfaceManager.ActionScoreAnchor.GetComponentsInChildren<UILabel>())
            output.WriteLine("pop-up: {0}", Text(label));
        foreach (var bubble in Game.Pool)
            output.WriteLine("bubble {0} {1} at ({2:F2}, {3:F2})", bubble.Type, bubble.Ability, bubble.transform.position.x, bubble.transform.position.y);
    }

    static void Describe(Transform parent, TextWriter output, string indent)
    {
        for (var i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            // activeSelf skips a hidden object together with everything under it.
            if (!child.gameObject.activeSelf)
                continue;

            var button = child.GetComponent<GameButton>();
            var uiButton = child.GetComponent<UIButton>();
            var label = child.GetComponent<UILabel>();
            var sprite = child.GetComponent<UISprite>();
            if (button != null)
            {
                // Widgets on the button object itself and any named Background are left out;
                // labels print quoted, and every other widget is read as a sprite, e.g. "Icon
                // Effects x1".
                var parts = child.GetComponentsInChildren<UIWidget>().Where(j => j.transform != child && j.name != "Background").Select(j => j is UILabel
                    ? string.Format("\"{0}\"", Text((UILabel)j))
                    : string.Format("{0} {1} x{2:F0}", j.name, ((UISprite)j).spriteName, j.transform.localScale.x));
                output.WriteLine("{0}button {1}{2}, background {3}: {4}", indent, child.name, uiButton != null && !uiButton.isEnabled ? " (disabled)" : string.Empty,
                    Format(button.Background.color), string.Join(", ", parts.ToArray()));
                continue;
            }
            // An object with both a label and a sprite prints as a label; buttons return above
            // without recursing, and everything else recurses one indent deeper.
            if (label != null)
                output.WriteLine("{0}label {1}: {2}", indent, child.name, Text(label));
            else if (sprite != null)
                output.WriteLine("{0}sprite {1} {2}, x scale {3:F0}, {4}", indent, child.name, sprite.spriteName, child.localScale.x, Format(sprite.color));

            Describe(child, output, indent + "  ");
        }
    }

    static string Text(UILabel label)
    {
        // Drops NGUI colour tags such as [ff0000] and [-], then turns line breaks into " / ";
        // "\r\n" is replaced first so it yields one separator, e.g. "[ff0000]Boom![-]\nx" becomes
        // "Boom! / x".
        return Regex.Replace(label.text, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty).Replace("\r\n", " / ").Replace("\n", " / ");
    }

    static string Format(Color color)
    {
        // Two decimals per channel, e.g. opaque red prints as (1.00, 0.00, 0.00, 1.00).
        return string.Format("({0:F2}, {1:F2}, {2:F2}, {3:F2})", color.r, color.g, color.b, color.a);
    }
}
