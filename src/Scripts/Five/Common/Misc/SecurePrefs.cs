/*
 * Each setter puts a one-letter type tag in front of its value text, UTF-8 encodes it, XORs it
 * with a byte stream derived from the key and saves the result as Base64 in PlayerPrefs. Each
 * getter runs the same steps backwards and accepts the value only if the tag matches. Because XOR
 * is its own inverse, Scramble serves both directions. Since the stream depends on the key, the
 * same value stored under two keys looks different.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Five
{
    // Typed PlayerPrefs whose values are not kept in plain text: each value is stored with its type,
    // scrambled with a stream derived from its key. A missing key (or one of another type) reads 0, "" or false.
    public static class SecurePrefs
    {
        private const string Salt = "Five.SecurePrefs";

        public static bool HasKey(string key)
        {
            // True for any PlayerPrefs key, including ones written in plain text that the getters
            // will read as defaults.
            return PlayerPrefs.HasKey(key);
        }

        public static string GetString(string key)
        {
            return Read(key, 's') ?? string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Write(key, 's', value ?? string.Empty);
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(Read(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Write(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Read, add, write: a key of another type counts as 0, so AddInt on a string key
        /// overwrites it as an int.
        /// </summary>
        public static int AddInt(string key, int delta)
        {
            int value = GetInt(key) + delta;
            SetInt(key, value);
            return value;
        }

        public static long GetLong(string key)
        {
            long value;
            return long.TryParse(Read(key, 'l'), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0L;
        }

        public static void SetLong(string key, long value)
        {
            Write(key, 'l', value.ToString(CultureInfo.InvariantCulture));
        }

        public static long AddLong(string key, long delta)
        {
            long value = GetLong(key) + delta;
            SetLong(key, value);
            return value;
        }

        public static float GetFloat(string key)
        {
            float value;
            return float.TryParse(Read(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }

        public static void SetFloat(string key, float value)
        {
            // The "R" round-trip format keeps every bit of the float, so GetFloat returns exactly
            // the value that was set.
            Write(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static bool GetBool(string key)
        {
            return Read(key, 'b') == "1";
        }

        public static void SetBool(string key, bool value)
        {
            Write(key, 'b', value ? "1" : "0");
        }

        // The saved value of a key as text, whatever its type (null when the key is not a secure one).
        public static string Peek(string key)
        {
            string stored = Decode(key, PlayerPrefs.GetString(key));
            return stored == null ? null : stored.Substring(1);
        }

        private static string Read(string key, char type)
        {
            string stored = Decode(key, PlayerPrefs.GetString(key));
            // A tag mismatch yields null, which each typed getter turns into its default; for
            // example, a key set by SetInt and read with GetLong gives 0.
            return stored != null && stored[0] == type ? stored.Substring(1) : null;
        }

        private static void Write(string key, char type, string value)
        {
            byte[] data = Encoding.UTF8.GetBytes(type + value);
            Scramble(key, data);
            PlayerPrefs.SetString(key, Convert.ToBase64String(data));
        }

        private static string Decode(string key, string stored)
        {
            if (string.IsNullOrEmpty(stored))
            {
                return null;
            }
            try
            {
                byte[] data = Convert.FromBase64String(stored);
                Scramble(key, data);
                string text = Encoding.UTF8.GetString(data);
                // Plain-text or foreign values either fail Base64 decoding or, after unscrambling,
                // rarely start with one of the five tags, so both read as missing.
                return text.Length > 0 && "silfb".IndexOf(text[0]) >= 0 ? text : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static void Scramble(string key, byte[] data)
        {
            // FNV-1a over the salt and key characters seeds the stream, so renaming a key or
            // changing the salt makes old values unreadable.
            uint state = 2166136261;
            foreach (char c in Salt + key)
            {
                state = (state ^ c) * 16777619;
            }
            for (int i = 0; i < data.Length; i++)
            {
                // Each xorshift step advances the state, and its low byte masks one data byte.
                state ^= state << 13;
                state ^= state >> 17;
                state ^= state << 5;
                data[i] ^= (byte)state;
            }
        }
    }
}
