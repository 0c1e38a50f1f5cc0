using System;
using UnityEngine;

/// <summary>
/// The game's small helpers (not I2.Loc.AiUtilities, which translates term lists).
/// </summary>
public static class AiUtilities
{
    /// <summary>
    /// Preferences of kinds PlayerPrefs lacks: bools (through PrefsExtension) and points in time.
    /// </summary>
    public static class Preffs
    {
        public static bool GetBool(string path, bool defaultValue)
        {
            return PrefsExtension.GetBool(path, defaultValue);
        }

        public static void SetBool(string path, bool value)
        {
            PrefsExtension.SetBool(path, value);
        }

        /// <summary>
        /// A time is kept as DateTime.ToBinary text, so it keeps its kind; a missing or broken
        /// entry gives defaultValue.
        /// </summary>
        public static DateTime GetTime(string path, DateTime defaultValue)
        {
            long binary;
            return long.TryParse(PlayerPrefs.GetString(path, string.Empty), out binary) ? DateTime.FromBinary(binary) : defaultValue;
        }

        public static void SetTime(string path, DateTime value)
        {
            PlayerPrefs.SetString(path, value.ToBinary().ToString());
        }
    }
}
