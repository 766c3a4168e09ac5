/*
 * Keeps the player's progress, settings and per-level highscores in static fields and persists
 * them as one semicolon-separated string under a single PlayerPrefs key. Initialize must run
 * before the fields are trusted: it loads an existing string, or writes the defaults if none is
 * stored. Save serializes through ToString, and Load parses the same field order back, with
 * highscores as trailing Level:score pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts
{
    public static class Profile
    {
        private const string ProfileKey = "Profile";
        public static int Progress = 0;
        public static Dictionary<LevelId, int> Highscores = new Dictionary<LevelId, int>();
        public static Volume VolumeEffects = Volume.Volume50;
        public static Volume VolumeMusic = Volume.Volume50;
        public static PhysXQuality PhysXQuality = PhysXQuality.Medium;
        public static Brightness Brightness = Brightness.Brightness50;
        public static DateTime ShowAdTime = DateTime.UtcNow;

        public static void Initialize()
        {
            try
            {
                if (PlayerPrefs.HasKey(ProfileKey))  Load();
                else  Save();
            }
            catch (Exception ex)
            {
                // The exception is rethrown after Contract.Hang so startup does not go on with a
                // partly loaded profile, since Load assigns fields one by one.
                Contract.Hang(ex);
                throw;
            }
        }

        public static void Save()
        {
            // The whole string is rewritten each time, and PlayerPrefs.Save writes it to disk at
            // once.
            PlayerPrefs.SetString(ProfileKey, ToString());
            PlayerPrefs.Save();
        }

        public static string ToString()
        {
            // Six fields go out in the order Load reads them, with enums written by name, for
            // example 3;Medium;Brightness50;Volume50;Volume50 followed by the date.
            var result = string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4};{5}", Progress, PhysXQuality, Brightness, VolumeEffects, VolumeMusic, ShowAdTime);
            foreach (var keyValuePair in Highscores)
                result += string.Format(";{0}:{1}", keyValuePair.Key, keyValuePair.Value);
            return result;
        }

        private static void Load()
        {
            Debug.Log(string.Format("Reading: {0}.", ProfileKey));
            var profileString = PlayerPrefs.GetString(ProfileKey);
            var parameters = profileString.Split(';');
            Contract.Assert(parameters.Length >= 5, string.Empty);

            Progress = int.Parse(parameters[0]);
            PhysXQuality = (PhysXQuality) Enum.Parse(typeof (PhysXQuality), parameters[1]);
            Brightness = (Brightness) Enum.Parse(typeof (Brightness), parameters[2]);
            VolumeEffects = (Volume) Enum.Parse(typeof (Volume), parameters[3]);
            VolumeMusic = (Volume) Enum.Parse(typeof (Volume), parameters[4]);
            // The date is written in the invariant culture; older profiles wrote it in the current one.
            DateTime showAdTime;
            ShowAdTime = DateTime.TryParse(parameters[5], CultureInfo.InvariantCulture, DateTimeStyles.None, out showAdTime) ? showAdTime : DateTime.Parse(parameters[5]);

            // Read Highscores
            for (var i = 6; i < parameters.Length; i++)
            {
                // Each trailing field is Level:score, so Easy:120 gives LevelId.Easy with score
                // 120.
                var scoreStrings = parameters[i].Split(':');
                var levelId = (LevelId) Enum.Parse(typeof (LevelId), scoreStrings[0]);
                var score = int.Parse(scoreStrings[1]);
                // An existing entry is overwritten, so a level stored twice keeps the later score.
                if (Highscores.ContainsKey(levelId))  Highscores[levelId] = score;
                else  Highscores.Add(levelId, score);
            }
        }
    }
}
