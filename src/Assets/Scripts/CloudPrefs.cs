/*
 * Static key-value store with setters and getters for strings, longs, floats and byte arrays.
 * Setters and Clear ignore their input, getters return fixed empty or zero values, and Synchronize
 * returns false, so nothing written is read back later.
 */
using UnityEngine;

namespace Albeza
{
    public static class CloudPrefs
    {
        public static void SetString(string key, string value)
        {
            
        }

        public static string GetString()
        {
            return string.Empty;
        }

        public static void SetLong(string key, long value)
        {
            
        }

        public static long GetLong()
        {
            return 0;
        }

        public static void SetFloat(string key, float value)
        {
            
        }
        
        public static float GetFloat()
        {
            return 0;
        }
        
        public static void SetBytes(string key, byte[] value)
        {
            
        }
        
        public static byte[] GetBytes(string key)
        {
            // Callers get null here rather than an empty array, so they must check for it before
            // use.
            return null;
        }

        public static bool Synchronize()
        {
            return false;
        }

        public static void Clear()
        {
            
        }
    }
}
