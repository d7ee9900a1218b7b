/*
 * Each logged event becomes one merged payload, and Send turns it into a log line with that
 * payload written as JSON. Log merges the payloads, then either sends the event at once or appends
 * it to the queue, depending on isFlushed. FlushLogQueue sets that flag and drains the queue from
 * the front, so queued events come out in the order they were logged. ToJson, AppendValue and
 * AppendString build the JSON text by hand: null, booleans and the listed numeric types are
 * written bare, and every other value is written as an escaped string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Five;
using Follower;
using UnityEngine;

namespace Albeza
{
    // Analytics events. Until the first FlushLogQueue (the game is ready) events are only queued; the flush hands
    // them on in order, and from then on every event is sent at once. An event's payloads are merged into one,
    // a later payload's value winning over an earlier one's.
    public class Tracker : Singleton<Tracker>
    {
        // An event's values by name.
        public sealed class Payload : Dictionary<string, object>
        {
        }

        private sealed class QueuedEvent
        {
            public string name;
            public Payload payload;
        }

        /// <summary>
        /// Holds events in the order Log received them, only until the first FlushLogQueue.
        /// </summary>
        private readonly List<QueuedEvent> queue = new List<QueuedEvent>();
        /// <summary>
        /// Once true it stays true: nothing in this class resets it.
        /// </summary>
        private bool isFlushed;

        public void Log(string eventName, params Payload[] payloads)
        {
            // Merging example: payloads {a:1, b:2} and {b:3} give {a:1, b:3}, because the later
            // payload overwrites the key. A null array or null entries give an empty payload, and
            // the event is still logged.
            Payload merged = new Payload();
            if (payloads != null)
            {
                for (int i = 0; i < payloads.Length; i++)
                {
                    if (payloads[i] == null)
                        continue;

                    foreach (KeyValuePair<string, object> pair in payloads[i])
                    {
                        merged[pair.Key] = pair.Value;
                    }
                }
            }

            QueuedEvent e = new QueuedEvent { name = eventName, payload = merged };

            // The event is built the same way in both cases, so a queued event's payload is fixed
            // at Log time, not at flush time.
            if (isFlushed)
                Send(e);
            else
                queue.Add(e);
        }

        public void FlushLogQueue()
        {
            // The flag is set before draining, so any Log after this point goes straight to Send.
            // A second call finds an empty queue and sends nothing more.
            isFlushed = true;

            while (queue.Count > 0)
            {
                // Taking from index 0 keeps the events in first-in, first-out order.
                QueuedEvent e = queue[0];
                queue.RemoveAt(0);
                Send(e);
            }
        }

        // What every event carries: the session, the player's level and coins, the chosen game mode.
        public static Payload PayloadBasic()
        {
            return new Payload
            {
                { "session_id", SecurePrefs.GetInt(Global.UserSessionID) },
                { "level", UserData.Level },
                { "coins", UserData.Coins },
                { "game_mode", SecurePrefs.GetInt(Global.UserGameMode) },
            };
        }

        // The analytics SDKs take no events here: the event is written to the log.
        private static void Send(QueuedEvent e)
        {
            Debug.Log("Tracker: " + e.name + " " + ToJson(e.payload));
        }

        private static string ToJson(Payload payload)
        {
            StringBuilder builder = new StringBuilder("{");
            bool first = true;

            // Keys come out in the dictionary's enumeration order, which the merged payload builds
            // up in Log.
            foreach (KeyValuePair<string, object> pair in payload)
            {
                if (!first)
                    builder.Append(',');
                first = false;

                AppendString(builder, pair.Key);
                builder.Append(':');
                AppendValue(builder, pair.Value);
            }

            return builder.Append('}').ToString();
        }

        private static void AppendValue(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is bool)
            {
                // JSON booleans are lower case; bool.ToString would give "True".
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is int || value is long || value is short || value is byte
                || value is float || value is double || value is decimal)
            {
                // The invariant culture keeps the decimal point, so 1.5 is written as 1.5 and not
                // 1,5 under a comma locale. Enums and other types fall through to the quoted
                // branch below.
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                AppendString(builder, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        private static void AppendString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            builder.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            builder.Append(c);
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
