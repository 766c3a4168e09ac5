/*
 * Replaces %key% placeholders in label text with English strings from a fixed table.
 * SetLocalizedText matches each run of non-space, non-% characters between two percent signs,
 * looks the key up case-sensitively, and keeps the whole match, percent signs included, when the
 * key is unknown. The result is written straight to the label's text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Helpers
{
    public static class LocalizationHelper
    {
        /// <summary>
        /// Keys can hold neither spaces nor %, so "100% of 50%" matches nothing because the text
        /// between its percent signs has spaces, while "%reset?%" matches the key "reset?".
        /// </summary>
        static readonly Regex Key = new Regex(@"%([^%\s]+)%");

        static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            { "go", "Go!" },
            { "youhave", "You have" },
            { "seconds", "seconds" },
            { "jaws", "Time bubbles hold the jaws open!" },
            { "saw", "Mind the saw!" },
            { "explosive", "Big groups may blow up!" },
            { "monkey", "Pop the light's colour for a double bonus!" },
            { "crystalrush", "Crystal rush!" },
            { "hard", "Hard going!" },
            { "skullcrusher", "Crush the skulls with bombs!" },
            { "sapper", "Touch no skull!" },
            { "healthmana", "Strawberries heal, blueberries give mana!" },
            { "boom", "Boom!" },
            { "oops", "Oops!" },
            { "sapphire", "Sapphire" },
            { "emerald", "Emerald" },
            { "ruby", "Ruby" },
            { "ametist", "Amethyst" },
            { "gift", "Gift!" },
            { "help", "Help!" },
            { "error", "Something went wrong. The game will close." },
            { "restart", "Restart the level?" },
            { "playanother", "Play another level?" },
            { "reset?", "Reset all scores?" },
            { "effects", "Effects" },
            { "music", "Music" },
            { "low", "Low" },
            { "medium", "Medium" },
            { "high", "High" },
            { "physx", "physics" },
            { "brightness", "Brightness" },
            { "loading", "Loading..." },
            { "play", "Play" },
            { "settings", "Settings" },
            { "back", "Back" },
            { "pause", "Pause" },
            { "continue", "Continue" },
            { "retry", "Restart" },
            { "abort", "Levels" },
            { "scores", "Scores" },
            { "menu", "Menu" },
            { "replay", "Replay" },
            { "rate", "Rate" },
            { "yes", "Yes" },
            { "no", "No" },
            { "resetscores", "Reset scores" },
            { "credits", "Made with Unity and NGUI" },
            { "score", "Score" },
            { "best", "Best" }
        };

        /// <summary>
        /// Each %key% of the table becomes its English text; any other % stays as written.
        /// </summary>
        public static void SetLocalizedText(this UILabel label, string text)
        {
            label.text = Key.Replace(text, match =>
            {
                string value;
                // Group 1 is the key without its percent signs; e.g. "%go% now" becomes "Go! now",
                // while "%nokey%" stays as written.
                return English.TryGetValue(match.Groups[1].Value, out value) ? value : match.Value;
            });
        }
    }
}
