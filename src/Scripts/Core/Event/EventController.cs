/*
 * Keeps a static, hard-coded catalogue of events, each with a progress value and sub-events naming
 * a rewardId, an iapId and eligible game modes. Init must run first: it builds the list and
 * indexes it by id for IsEventActive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Follower
{
    public static class EventController
    {
        public enum Progress
        {
            NotStarted,
            InProgress,
            Completed
        }

        public class EventData
        {
            public string id;
            public Progress progress;
            public SubEventData[] subEvents;
        }

        public class SubEventData
        {
            public string rewardId;
            public string iapId;
            public Follower.GameController.GameMode[] eligibleGameModes;
        }

        static Dictionary<string, EventData> eventDict = new Dictionary<string, EventData>();

        public static void Init()
        {
            allEvents = new List<EventData>();

            allEvents.Add(new EventData
            {
                id = "winter_2018",
                progress = Progress.NotStarted,
                subEvents = new SubEventData[] {
                    new SubEventData
                    {
                        rewardId = "cosmetic_40",
                        iapId = "test",
                        eligibleGameModes = new Follower.GameController.GameMode[]{ Follower.GameController.GameMode.Classic }
                    }
                }
            });

            // Init adds to eventDict without clearing it, so a repeated id, including one from a
            // second Init call, makes Dictionary.Add throw.
            PutArrayToDictionary(allEvents, eventDict);
        }

        static void PutArrayToDictionary<T>(List<T> ts, Dictionary<string, T> dict) where T : EventData
        {
            for (int i = 0; i < ts.Count; i++)
            {
                dict.Add(ts[i].id, ts[i]);
            }
        }

        static List<EventData> allEvents;

        public static List<EventData> GetAllEvents()
        {
            // Shallow copy: callers can reorder or drop entries freely, but changing an element's
            // progress changes what IsEventActive reports.
            return new List<EventData>(allEvents);
        }

        public static bool IsEventActive(string id)
        {
            // Unknown ids count as inactive; the seeded event starts NotStarted, so it reads
            // inactive until its progress becomes InProgress.
            if (!eventDict.ContainsKey(id)) return false;
            return eventDict[id].progress == Progress.InProgress;
        }
    }
}
