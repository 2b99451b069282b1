// Stand-in for CodeStage.AntiCheat's ObscuredPrefs: the same keys and values kept in PlayerPrefs, unobscured.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Each key is stored as given and each value as a plain PlayerPrefs entry, so PlayerPrefs
    /// reads them directly. The real ObscuredPrefs encrypts both keys and values and can report
    /// tampering.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);

        public static string GetString(string key) => PlayerPrefs.GetString(key, "");

        public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);

        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

        public static int GetInt(string key) => PlayerPrefs.GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);

        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);

        public static float GetFloat(string key, float defaultValue) => PlayerPrefs.GetFloat(key, defaultValue);

        // Booleans are kept as the ints 1 and 0.
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

        public static bool GetBool(string key) => GetBool(key, false);

        public static bool GetBool(string key, bool defaultValue) => HasKey(key) ? PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1 : defaultValue;

        // Longs do not fit PlayerPrefs' int, so they are kept as text.
        public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static long GetLong(string key, long defaultValue) =>
            long.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defaultValue;

        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);

        public static void DeleteAll() => PlayerPrefs.DeleteAll();
    }
}
