/*
 * Provides extension helpers for Unity vectors, recursive GameObject layer changes, number
 * formatting, countdown text, NaN checks and Unix time.
 */
using UnityEngine;

namespace Five {
    public static class Extensions
    {
        public static Vector2 ToVector2(this Vector3 vector3)
        {
            return new Vector2(vector3.x, vector3.y);
        }

        /// <summary>
        /// The two-argument Vector3 constructor sets z to 0.
        /// </summary>
        public static Vector3 ToVector3(this Vector2 vector2)
        {
            return new Vector3(vector2.x, vector2.y);
        }

        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }

        /// <summary>
        /// Objects already on excludeLayer keep their layer, but their children are still visited.
        /// </summary>
        public static void SetLayerRecursively(this GameObject gameObject, int layer, int excludeLayer)
        {
            if (gameObject.layer != excludeLayer)
            {
                gameObject.layer = layer;
            }
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayerRecursively(layer, excludeLayer);
            }
        }

        /// <summary>
        /// n0 uses the current culture, adding group separators and no decimals, so 1234567 becomes
        /// 1,234,567 in an English culture.
        /// </summary>
        public static string Format(this int i)
        {
            return string.Format("{0:n0}", i);
        }

        public static string Format(this long i)
        {
            return string.Format("{0:n0}", i);
        }

        /// <summary>
        /// n0 rounds to a whole number, so 1234.6 gives 1,235.
        /// </summary>
        public static string Format(this float f)
        {
            return string.Format("{0:n0}", f);
        }

        /// <summary>
        /// Days appear only when nonzero, and then replace the seconds. 90061 gives 1d 1h 1m, while
        /// 3725 gives 1h 2m 5s.
        /// </summary>
        public static string ToTimer(this long seconds)
        {
            var day = seconds / (24 * 3600);
            var hour = seconds % (24 * 3600) / 3600;
            var minute = seconds % 3600 / 60;
            var second = seconds % 60;
            var result = new System.Text.StringBuilder();
            if (day > 0)
            {
                result.Append(day);
                result.Append("d ");
            }
            result.Append(hour);
            result.Append("h ");
            result.Append(minute);
            result.Append("m");
            if (day <= 0)
            {
                result.Append(" ");
                result.Append(second);
                result.Append("s");
            }
            return result.ToString();
        }

        public static bool IsNan(this Vector3 v)
        {
            return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
        }

        public static bool IsNan(this Quaternion q)
        {
            return float.IsNaN(q.x) || float.IsNaN(q.y) || float.IsNaN(q.z) || float.IsNaN(q.w);
        }

        static System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        /// <summary>
        /// Convert.ToInt64 rounds the double seconds to the nearest whole number. DateTime
        /// subtraction ignores Kind, so a local time is counted as if it were UTC.
        /// </summary>
        public static long UnixSeconds(this System.DateTime dateTime)
        {
            return System.Convert.ToInt64((dateTime - epochStart).TotalSeconds);
        }
    }
}
