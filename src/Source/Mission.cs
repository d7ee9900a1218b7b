/*
 * Models one mission: an objective kind, a progress value, a target, and a status that moves from
 * InProgress to Completed. Increment and SetValue change progress only while the mission is in
 * progress and only for its own objective. Each clamps the value at the target, then calls
 * Validate, which marks completion once value reaches target. ResetValue is the only way back to
 * InProgress. ToString builds the player-facing text from the objective and target.
 */
using Five;
using System;
using UnityEngine;

namespace Follower
{
    /// <summary>
    /// Serializable, and with SerializeField on the private fields, so Unity saves data and status
    /// along with the public fields.
    /// </summary>
    [Serializable]
    public sealed class Mission
    {
        /// <summary>
        /// Unity serializes enums by their integer value, so new objectives go at the end.
        /// Inserting or reordering would change which objective saved missions point to.
        /// </summary>
        public enum Objective 
        {
            Reach1stInClassic,
            Reach700FollowersInClassic,
            GrabChair10InClassic,
            Destroy10WallsInClassic,
            Get5KillsInClassic,
            Visit4CornersInClassic,
            HitTree50,
            Play2DaysConsecutively,
            Play7DaysConsecutively,
            ReachRankHotshot,
            ReachRankVIP,
            ReachRankSuperstar,
            ReachRankWorldStar,
            ReachRankIcon,
            ReachRankLegend,
            Get15WinsInClassic,
            Get5WinsInClassic,
            Collect50SnowmanInClassic,
            WatchAds5,
            WatchAds15,
            WatchAds25,
            Gather1000FollowersFromOtherPlayer,
            WatchAds50,
            WatchAds100,
            WatchAds150,
            HolidayEventPlay3Games,
            HolidayEventGet3Wins,
            HolidayEventPlayWith3DifferentSkins,
            HolidayEventReach500Followers,
            HolidayEventGet10EliminationsInTotal,
            HolidayEventPlay5Games,
            HolidayEventGet5Wins,
            HolidayEventDoAnAllKillInClassic,
            HolidayEventWinUnder1Min30Sec,
            HolidayEventGet3Domination,
            HolidayEventPlayWith5DifferentCircleColor,
            HolidayEventGet3WinStreak,
            HolidayEventGet1WinOn3DifferentMap,
            HolidayEventReach400FollowersInAGame3Times,
            Play3TimesInClassicMode,
            Play20Times,
            Get50EliminationsInTotal,
            HolidayEventGet6EliminationsInASingleGame,
            Get25WinsInClassic,
        }

        /// <summary>
        /// Private, yet saved through the SerializeField below. Completed stays final until
        /// ResetValue.
        /// </summary>
        enum Status
        {
            InProgress,
            Completed
        }
        

        public string id;

        [SerializeField]
        Mission.Data data;

        [SerializeField]
        Mission.Status status;

        public bool continuous;

        public RewardType rewardType;

        /// <summary>
        /// Starts as GameMode.NULL. This class stores it but does not check it when counting
        /// progress.
        /// </summary>
        public GameController.GameMode targetGameMode = GameController.GameMode.NULL;

        /// <summary>
        /// Holds progress as floats; objective decides which Increment and SetValue calls count.
        /// </summary>
        [Serializable]
        public class Data
        {
            public Objective objective;
            public float value;
            public float target;
        }

        public enum RewardType
        {
            Costume,
            Map,
            Giftbox
        }

        public bool IsCompleted => status == Status.Completed;

        /// <summary>
        /// Zeroes progress and reopens the mission. Target and objective are kept, so the same goal
        /// can be run again.
        /// </summary>
        public void ResetValue()
        {
            data.value = 0;
            status = Status.InProgress;
        }

        /// <summary>
        /// Returns the stored Data reference itself, not a copy. Writing through it skips the
        /// status checks and clamping in Increment and SetValue.
        /// </summary>
        public Data GetData()
        {
            return this.data;
        }

        /// <summary>
        /// Example: with target 10 and value 8, Increment(obj, 3) gives 11, which is clamped to 10.
        /// Validate then marks the mission Completed, and later calls return at the status check. A
        /// negative value lowers progress.
        /// </summary>
        public void Increment(
            Objective objective,
            float value = 1f
        )
        {
            if (status != Status.InProgress)
            {
                return;
            }

            // A call naming another objective is ignored, so one call can go to many missions and
            // change only those with this objective.
            if(data.objective != objective)
            {
                return;
            }

            data.value += value;

            if (data.value >= data.target)
            {
                data.value = data.target;
            }
            Validate();
        }

        /// <summary>
        /// Overwrites instead of adding, so it fits running totals and can also lower progress. For
        /// example, SetValue(obj, 4) on value 6 leaves 4 while the mission is still in progress.
        /// </summary>
        public void SetValue(
            Objective objective,
            float value
        )
        {
            if (status != Status.InProgress)
            {
                return;
            }
            
            if(data.objective != objective)
            {
                return;
            }

            data.value = value;
            if(data.value >= data.target)
            {
                data.value = data.target;
            }
            Validate();
        }

        #region Function

        /// <summary>
        /// Public, and clamps again itself, because it can be called directly without Increment or
        /// SetValue. It only ever moves status to Completed, never back.
        /// </summary>
        public void Validate()
        {
            bool complete = true;

            // Reaching the target exactly counts, so value 10 with target 10 completes. A target
            // of 0 completes at the first check, since a reset value of 0 already meets it.
            if (data.value >= data.target)
            {
                data.value = data.target;
            }
            else
            {
                complete = false;
            }

            if(complete)
            {
                status = Mission.Status.Completed;
            }
        }

        /// <summary>
        /// Picks the text by objective. Numbers come from data.target, not from the number in the
        /// objective's name, so a changed target changes the text while the enum name stays.
        /// </summary>
        public override string ToString()
        {
            if (data.objective == Objective.Reach1stInClassic)
            {
                return $"Be a winner in classic mode";
            }
            if (data.objective == Objective.Play2DaysConsecutively)
            {
                // A whole float prints with no decimal in string interpolation, so target 2 reads
                // Play in 2 consecutive days.
                return $"Play in {data.target} consecutive days";
            }
            if (data.objective == Objective.ReachRankHotshot)
            {
                // The br and sprite index tags are rich-text markup, so the label that shows this
                // text must render such tags.
                return $"Reach Hotshot rank<br> <sprite index=1>";
            }
            if (data.objective == Objective.ReachRankVIP)
            {
                return $"Reach VIP rank<br> <sprite index=2>";
            }
            if (data.objective == Objective.ReachRankSuperstar)
            {
                return $"Reach Superstar rank<br> <sprite index=3>";
            }
            if (data.objective == Objective.ReachRankWorldStar)
            {
                return $"Reach Worldstar rank<br> <sprite index=4>";
            }
            if (data.objective == Objective.ReachRankIcon)
            {
                return $"Reach Icon rank<br> <sprite index=5>";
            }
            if (data.objective == Objective.ReachRankLegend)
            {
                return $"Reach Legend rank <br> <sprite index=6>";
            }
            if (data.objective == Objective.GrabChair10InClassic)
            {
                return $"Grab a chair {data.target} times in classic mode";
            }
            if (data.objective == Objective.Play3TimesInClassicMode)
            {
                return $"Play {data.target} times in classic mode";
            }
            if (data.objective == Objective.Play7DaysConsecutively)
            {
                return $"Play in {data.target} consecutive days";
            }
            if (data.objective == Objective.Reach700FollowersInClassic)
            {
                return $"Get {data.target} followers in a single classic mode game";
            }
            if (data.objective == Objective.Destroy10WallsInClassic)
            {
                return $"Destroy {data.target} walls in a single classic mode game";
            }
            if (data.objective == Objective.Play20Times)
            {
                return $"Play {data.target} times";
            }
            if (data.objective == Objective.Get5KillsInClassic)
            {
                return $"Eliminate {data.target} players in a single classic mode game";
            }
            if (data.objective == Objective.HitTree50)
            {
                return $"Hit {data.target} trees";
            }
            if (data.objective == Objective.Get50EliminationsInTotal)
            {
                return $"Eliminate {data.target} players in total";
            }
            if (data.objective == Objective.Visit4CornersInClassic)
            {
                return $"Visit {data.target} corners of the map in a single classic mode game";
            }
            if (data.objective == Objective.Gather1000FollowersFromOtherPlayer)
            {
                // Uses the Format extension on target, unlike the plain interpolation above, so
                // the number appears as that extension renders it.
                return $"Steal {data.target.Format()} followers from other player";
            }
            if (data.objective == Objective.Get15WinsInClassic)
            {
                // Get15, Get5 and Get25 wins share this text; the target decides the number shown.
                return $"Get {data.target} wins in classic mode";
            }
            if (data.objective == Objective.Get5WinsInClassic)
            {
                return $"Get {data.target} wins in classic mode";
            }
            if (data.objective == Objective.Get25WinsInClassic)
            {
                return $"Get {data.target} wins in classic mode";
            }
            if (data.objective == Objective.Collect50SnowmanInClassic)
            {
                return $"Collect {data.target} snowmen in classic mode";
            }
            // The six watch-ads objectives share one text and differ only by target.
            if (data.objective == Objective.WatchAds5)
            {
                return $"Watch {data.target} ads";
            }
            if (data.objective == Objective.WatchAds15)
            {
                return $"Watch {data.target} ads";
            }
            if (data.objective == Objective.WatchAds25)
            {
                return $"Watch {data.target} ads";
            }
            if (data.objective == Objective.WatchAds50)
            {
                return $"Watch {data.target} ads";
            }
            if (data.objective == Objective.WatchAds100)
            {
                return $"Watch {data.target} ads";
            }
            if (data.objective == Objective.WatchAds150)
            {
                return $"Watch {data.target} ads";
            }
            if (data.objective == Objective.HolidayEventPlay3Games)
            {
                return $"Play {data.target.Format()} games";
            }
            if (data.objective == Objective.HolidayEventGet3Wins)
            {
                return $"Get {data.target.Format()} wins";
            }
            if (data.objective == Objective.HolidayEventPlayWith3DifferentSkins)
            {
                return $"Play with {data.target.Format()} different skins today";
            }
            if (data.objective == Objective.HolidayEventReach500Followers)
            {
                return $"Reach {data.target.Format()} followers";
            }
            if (data.objective == Objective.HolidayEventGet10EliminationsInTotal)
            {
                return $"Get {data.target.Format()} eliminations in total";
            }
            if (data.objective == Objective.HolidayEventPlay5Games)
            {
                return $"Play {data.target.Format()} games";
            }
            if (data.objective == Objective.HolidayEventGet5Wins)
            {
                return $"Get {data.target.Format()} wins";
            }
            if (data.objective == Objective.HolidayEventDoAnAllKillInClassic)
            {
                // No number here: the text is fixed whatever target holds.
                return $"Do an all kill in classic mode";
            }
            if (data.objective == Objective.HolidayEventGet6EliminationsInASingleGame)
            {
                return $"Get {data.target.Format()} eliminations in a single game";
            }
            if (data.objective == Objective.HolidayEventWinUnder1Min30Sec)
            {
                // Fixed text. The time limit is written in the string, not taken from data.
                return $"Win the game under 1 minutes and 30 seconds";
            }
            if (data.objective == Objective.HolidayEventGet3Domination)
            {
                return $"Get a 'Domination' for {data.target.Format()} times";
            }
            if (data.objective == Objective.HolidayEventPlayWith5DifferentCircleColor)
            {
                return $"Play with {data.target.Format()} different circle color";
            }
            if (data.objective == Objective.HolidayEventGet3WinStreak)
            {
                return $"Get {data.target.Format()} streak wins";
            }
            if (data.objective == Objective.HolidayEventGet1WinOn3DifferentMap)
            {
                return $"Get at least 1 win on {data.target.Format()} different map";
            }
            if (data.objective == Objective.HolidayEventReach400FollowersInAGame3Times)
            {
                // The 400 is fixed in the text; only the repeat count comes from target.
                return $"Reach 400 followers in a game {data.target.Format()} times";
            }

            // Reached only for an Objective value with no branch above, such as an integer cast to
            // the enum. Every named objective has its own branch.
            return string.Empty; 
        }

        #endregion
    }
}
