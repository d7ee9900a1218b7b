/*
 * Runs a daily rotating holiday mission. While the remote flag enables the event, Start loads the
 * saved day counter and next reset time, and both Start and Update roll the day forward through
 * NewNextReset once the clock passes that time. The day counter modulo the 14-entry objective
 * table picks today's mission, and each Mission* method, called from gameplay, increments only the
 * objective whose case number equals that index. Progress lives in Follower.MissionSet, while the
 * status flag, day counter, reset time and the comma lists of used skins, maps and circles are
 * kept in Five.SecurePrefs. Start must run before anything reads MissionNumber.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class HolidayEventController : Five.Singleton<HolidayEventController>
{
	protected bool isActive;
	protected int dayCount;
	/// <summary>
	/// Local time in DateTime ticks of the next daily rollover. It stays 0 until loaded or
	/// computed, and NewNextReset treats 0 as having no earlier rollover.
	/// </summary>
	protected long nextResetTicks;

	public int resetHour = 10;
	public int resetMinute;
	public int resetSecond;

	protected Follower.Mission.Objective[] missionObjectives;

	public UnityEvent onResetMissionSet;
	/// <summary>
	/// Receives the mission number whose progress just changed. Each caller null-checks it because
	/// it is a plain delegate, unlike onResetMissionSet, which is invoked directly.
	/// </summary>
	public UnityAction<int> onMissionValueUpdated;

	public bool IsActive { get { return isActive; } }
	/// <summary>
	/// Stored mission state: 0 after a daily reset, 1 once today's objective completes (set by
	/// OnMissionComplete), and 2 after RedeemPrize. While it is 1, NewNextReset holds the day.
	/// </summary>
	public int MissionStatus { get { return Five.SecurePrefs.GetInt ("holiday_event_mission_status"); } }
	public int DayCount { get { return dayCount; } }
	/// <summary>
	/// Cycles through the objective table by day: with 14 objectives, day 15 gives 15 % 14 = 1, the
	/// wins mission. It needs Start to have filled missionObjectives first.
	/// </summary>
	public int MissionNumber { get { return dayCount % missionObjectives.Length; } }
	public long NextResetTicks { get { return nextResetTicks;	} }
	public long NextResetDurationTicks { get { return nextResetTicks - System.DateTime.Now.Ticks;	} }
	public System.TimeSpan NextResetDurationTimeSpan { get { return new System.DateTime (nextResetTicks) - System.DateTime.Now;	} }
	public string NextResetDurationString
	{
		get
		{
			System.TimeSpan timeSpan = NextResetDurationTimeSpan;
			StringBuilder builder = new StringBuilder();
			// Whole seconds left, clamped to 0 once the reset time has passed. For example, 3725
			// seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05, while 90000
			// seconds gives 1 day, shown as "1 Day(s)" with no time part.
			long totalSeconds = System.Convert.ToInt64 (Mathf.Max (0f, (float) (timeSpan.Ticks / System.TimeSpan.TicksPerSecond)));
			long days = totalSeconds / 86400;
			long hours = (totalSeconds / 3600) % 24;
			long minutes = (totalSeconds % 3600) / 60;
			long seconds = totalSeconds % 60;
			if (days > 0)
			{
				builder.Append (days);
				builder.Append (" Day(s)");
			}
			else
			{
				if (hours < 10)
					builder.Append ("0");
				builder.Append (hours);
				builder.Append (":");
				if (minutes < 10)
					builder.Append ("0");
				builder.Append (minutes);
				builder.Append (":");
				if (seconds < 10)
					builder.Append ("0");
				builder.Append (seconds);
			}
			return builder.ToString ();
		}
	}

	/// <summary>
	/// A getter with side effects: each read advances the stored day counter, clears the per-day
	/// prefs and resets every event objective in MissionSet.
	/// </summary>
	public int NewDay
	{
		get
		{
			// A negative count is replaced with 0 instead of being incremented, because C# % keeps
			// the sign and a negative MissionNumber would not be a valid index.
			if (DayCount >= 0)
				dayCount = Five.SecurePrefs.AddInt ("holiday_event_day_count", 1);
			else
			{
				Five.SecurePrefs.SetInt ("holiday_event_day_count", 0);
				dayCount = 0;
			}
			ResetSecurePrefs ();
			ResetMissionSet ();
			return dayCount;
		}
	}
	/// <summary>
	/// A getter with side effects that performs the rollover. Once the clock passes nextResetTicks,
	/// it moves to a new day and schedules the next reset. It then saves nextResetTicks whether or
	/// not anything changed.
	/// </summary>
	protected long NewNextReset
	{
		get
		{
			// While today's mission is completed but not redeemed (status 1), nothing rolls over
			// and nextResetTicks stays in the past. Update therefore calls this again every frame
			// until the status changes.
			if (MissionStatus != 1)
			{
				if (System.DateTime.Now.Ticks > nextResetTicks)
				{
					// A zero reset time counts as having no earlier one. In that case the day
					// starts at 0 without calling NewDay, so no prefs or missions are reset.
					if (nextResetTicks != 0)
						dayCount = NewDay;
					else
						dayCount = 0;
					// Picks the next occurrence of the reset time. With 10:00:00, a check at 11:00
					// schedules tomorrow at 10:00 and a check at 09:00 schedules today at 10:00.
					// Only one reset is scheduled ahead, so several missed days still advance the
					// counter by one.
					if (System.DateTime.Now >= System.DateTime.Today.AddHours (resetHour).AddMinutes (resetMinute).AddSeconds (resetSecond))
						nextResetTicks = System.DateTime.Today.AddDays (1).AddHours (resetHour).AddMinutes (resetMinute).AddSeconds (resetSecond).Ticks;
					else
						nextResetTicks = System.DateTime.Today.AddHours (resetHour).AddMinutes (resetMinute).AddSeconds (resetSecond).Ticks;
				}
			}
			Five.SecurePrefs.SetLong("holiday_event_next_reset", nextResetTicks);
			return nextResetTicks;
		}
	}

	/// <summary>
	/// Sets the status back to 0 and empties the three comma lists that the skin, map and circle
	/// missions use to count distinct values.
	/// </summary>
	protected void ResetSecurePrefs()
	{
		Five.SecurePrefs.SetInt ("holiday_event_mission_status", 0);
		Five.SecurePrefs.SetString ("holiday_event_mission_play_different_skin", string.Empty);
		Five.SecurePrefs.SetString ("holiday_event_mission_win_different_map", string.Empty);
		Five.SecurePrefs.SetString ("holiday_event_mission_play_different_circle", string.Empty);
	}

	/// <summary>
	/// Resets every objective in the table, not just the current one, and then notifies listeners
	/// through onResetMissionSet.
	/// </summary>
	protected void ResetMissionSet()
	{
		foreach (Follower.Mission.Objective mission in missionObjectives)
			Follower.MissionSet.Current.ResetMission (mission);
		onResetMissionSet.Invoke ();
	}

	/// <summary>
	/// Only an is_active value of 1 enables the event; 0 and any other value disable it. If it
	/// turns on after Start, Update finds nextResetTicks still 0, and NewNextReset starts at day 0
	/// without loading the saved counter.
	/// </summary>
	public void OnRemoteVarsUpdated ()
	{
		switch ( Five.RemoteVars.Get <int> ("holiday2018", "is_active") )
		{
		case 0:
			isActive = false;
			break;
		case 1:
			isActive = true;
			break;
		default:
			isActive = false;
			break;
		}
	}

	public Follower.Mission.Data GetCurrentMission ()
	{
		return Follower.MissionSet.Current.GetData (missionObjectives [MissionNumber]);
	}

	public bool IsCurrentMissionComplete()
	{
		return Follower.MissionSet.Current.IsCompleted (missionObjectives [MissionNumber]);
	}

	public void OnMissionComplete(Follower.Mission mission)
	{
		// Sets status 1 only when the completed objective is today's; completions of other
		// missions are ignored. This listener is attached in Start.
		if (mission.GetData().objective == GetCurrentMission().objective)
		{
			Five.SecurePrefs.SetInt ("holiday_event_mission_status", 1);
		}
	}

	public void RedeemPrize()
	{
		// Moves status from 1 to 2 only. A second call finds status 2 and changes nothing.
		if (MissionStatus == 1)
			Five.SecurePrefs.SetInt ("holiday_event_mission_status", 2);
	}


	/// <summary>
	/// Increment PlayGame
	/// </summary>
	public void MissionPlayGame (int followerCount = 0)
	{
		// Each case number is the index of its objective in missionObjectives, so an increment
		// happens only on the day that objective is current. Reordering the table means
		// renumbering the cases in every Mission* method.
		switch (MissionNumber)
		{
		case 0:
			Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventPlay3Games);
			if (onMissionValueUpdated != null)
				onMissionValueUpdated.Invoke (0);
			break;
		case 3:
			// Passes followerCount to Increment only once it reaches 500, so a game ending with
			// 499 followers records nothing.
			if (followerCount >= 500)
			{
				Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventReach500Followers, followerCount);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (3);
			}
			break;
		case 5:
			Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventPlay5Games);
			if (onMissionValueUpdated != null)
				onMissionValueUpdated.Invoke (5);
			break;
		case 13:
			if (followerCount >= 400)
			{
				Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventReach400FollowersInAGame3Times);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (13);
			}
			break;
		}
	}

	/// <summary>
	/// Increment WinGame
	/// </summary>
	public void MissionWin (float gameTimer = 0f)
	{
		switch (MissionNumber)
		{
		case 1:
			Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventGet3Wins);
			if (onMissionValueUpdated != null)
				onMissionValueUpdated.Invoke (1);
			break;
		case 6:
			Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventGet5Wins);
			if (onMissionValueUpdated != null)
				onMissionValueUpdated.Invoke (6);
			break;
		case 8:
			// Counts the win only when gameTimer exceeds 30.
			if (gameTimer > 30f)
			{
				Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventWinUnder1Min30Sec);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (8);
			}
			break;
		case 11:
			Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventGet3WinStreak);
			if (onMissionValueUpdated != null)
				onMissionValueUpdated.Invoke (11);
			break;
		case 12:
			string mapSceneName = Five.SecurePrefs.GetString ("user_map_scene_name");
			string playerSelectedMapString = Five.SecurePrefs.GetString ("holiday_event_mission_win_different_map");
			// Split on an empty stored string yields one empty entry, so the first saved map
			// becomes ",MapA". Contains compares whole entries, so each distinct map counts once
			// until ResetSecurePrefs clears the list.
			System.Collections.Generic.List<string> playerSelectedMap = playerSelectedMapString.Split (',').ToList ();
			if (!playerSelectedMap.Contains (mapSceneName))
			{
				playerSelectedMap.Add (mapSceneName);
				string newString = string.Empty;
				for (int i = 0; i < playerSelectedMap.Count; i++)
				{
					newString += playerSelectedMap [i];
					if (i < playerSelectedMap.Count - 1)
						newString += ",";
				}

				Five.SecurePrefs.SetString ("holiday_event_mission_win_different_map", newString);
				Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventGet1WinOn3DifferentMap);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (12);
			}
			break;
		}
	}

	public void MissionLose ()
	{
		switch (MissionNumber)
		{
		case 11:
			// A loss sets the streak objective back to 0, but only while it is incomplete; a
			// finished streak is kept.
			if (!Follower.MissionSet.Current.IsCompleted (Follower.Mission.Objective.HolidayEventGet3WinStreak))
			{
				Follower.MissionSet.Current.SetValue (Follower.Mission.Objective.HolidayEventGet3WinStreak, 0f);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (11);
			}
			break;
		}
	}

	public void MissionPlayGameDifferentSkin (string skinId = "")
	{
		switch (MissionNumber)
		{
		case 2:
			string playerSkinId = Five.SecurePrefs.GetString ("holiday_event_mission_play_different_skin");
			System.Collections.Generic.List<string> skinIds = playerSkinId.Split (',').ToList ();
			// With the default empty skinId, Contains matches the empty entry that Split always
			// produces here, so nothing is counted.
			if (!skinIds.Contains (skinId))
			{
				skinIds.Add (skinId);
				string newString = string.Empty;
				for (int i = 0; i < skinIds.Count; i++)
				{
					newString += skinIds [i];
					if (i < skinIds.Count - 1)
						newString += ",";
				}

				Five.SecurePrefs.SetString ("holiday_event_mission_play_different_skin", newString);
				Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventPlayWith3DifferentSkins);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (2);
			}
			break;
		}
	}

	/// <summary>
	/// Increment KillGame
	/// </summary>
	public void MissionKill (int killCount = 1)
	{
		// killCount matters only for case 9, which counts a value of exactly 5. Cases 4 and 7 add
		// one per call whatever its value.
		switch (MissionNumber)
		{
		case 4:
			Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventGet10EliminationsInTotal);
			if (onMissionValueUpdated != null)
				onMissionValueUpdated.Invoke (4);
			break;
		case 7:
			Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventGet6EliminationsInASingleGame);
			if (onMissionValueUpdated != null)
				onMissionValueUpdated.Invoke (7);
			break;
		case 9:
			if (killCount == 5)
			{
				Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventGet3Domination);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (9);
			}
			break;
		}
	}

	public void MissionPlayGameDifferentCircle (string circleId = "")
	{
		switch (MissionNumber)
		{
		case 10:
			string playerCircleId = Five.SecurePrefs.GetString ("holiday_event_mission_play_different_circle");
			System.Collections.Generic.List<string> circleIds = playerCircleId.Split (',').ToList ();
			// Uses the same distinct-value tracking as the skin and map missions, keyed by
			// circleId.
			if (!circleIds.Contains (circleId))
			{
				circleIds.Add (circleId);
				string newString = string.Empty;
				for (int i = 0; i < circleIds.Count; i++)
				{
					newString += circleIds [i];
					if (i < circleIds.Count - 1)
						newString += ",";
				}

				Five.SecurePrefs.SetString ("holiday_event_mission_play_different_circle", newString);
				Follower.MissionSet.Current.Increment (Follower.Mission.Objective.HolidayEventPlayWith5DifferentCircleColor);
				if (onMissionValueUpdated != null)
					onMissionValueUpdated.Invoke (10);
			}
			break;
		}
	}

	public void CompleteCurrentMission()
	{
		// Sets the current objective's value straight to its target.
		Follower.MissionSet.Current.SetValue (GetCurrentMission ().objective, GetCurrentMission ().target);
	}

	public void SkipCurrentMission()
	{
		// Reads NewDay only for its side effects. The day advances and missions reset immediately,
		// while nextResetTicks keeps its scheduled time.
		int newDayCount = NewDay;
	}

	/// <summary>
	/// Order matters here. The active flag is read first and gates loading, and the objective table
	/// must exist before anything reads MissionNumber. A reset time that has already passed is
	/// processed at once.
	/// </summary>
	void Start()
	{
		OnRemoteVarsUpdated ();
		Follower.MissionSet.OnMissionCompleted.AddListener (OnMissionComplete);

		missionObjectives = new Follower.Mission.Objective [] {
			Follower.Mission.Objective.HolidayEventPlay3Games,
			Follower.Mission.Objective.HolidayEventGet3Wins,
			Follower.Mission.Objective.HolidayEventPlayWith3DifferentSkins,
			Follower.Mission.Objective.HolidayEventReach500Followers,
			Follower.Mission.Objective.HolidayEventGet10EliminationsInTotal,
			Follower.Mission.Objective.HolidayEventPlay5Games,
			Follower.Mission.Objective.HolidayEventGet5Wins,
			Follower.Mission.Objective.HolidayEventGet6EliminationsInASingleGame,
			Follower.Mission.Objective.HolidayEventWinUnder1Min30Sec,
			Follower.Mission.Objective.HolidayEventGet3Domination,
			Follower.Mission.Objective.HolidayEventPlayWith5DifferentCircleColor,
			Follower.Mission.Objective.HolidayEventGet3WinStreak,
			Follower.Mission.Objective.HolidayEventGet1WinOn3DifferentMap,
			Follower.Mission.Objective.HolidayEventReach400FollowersInAGame3Times
		};

		if (isActive)
		{
			dayCount = Five.SecurePrefs.GetInt ("holiday_event_day_count");
			nextResetTicks = Five.SecurePrefs.GetLong ("holiday_event_next_reset");
			if (System.DateTime.Now.Ticks > nextResetTicks)
				nextResetTicks = NewNextReset;
		}
	}

	void Update ()
	{
		// Polls the clock every frame, but the rollover runs only while the event is active.
		if (isActive)
		{
			if (System.DateTime.Now.Ticks > nextResetTicks)
				nextResetTicks = NewNextReset;
		}
	}
}
