/*
 * Tracks per-run gameplay statistics and merges them into a lifetime record kept in the save.
 * Gameplay events from the frog, bugs, tongue and other sources, subscribed in Start, update
 * m_SessionStats, while Update adds play time and idle timers in each unpaused frame. Distance
 * segments for jumps, wing flights and balloons are held as start positions in three fields, where
 * -1 means no segment is open, and are banked when the segment closes. OnGameOver scores the run,
 * banks any open segments, adds the session into m_AllTimeStats and clears the session through
 * Reset. OnLoad replaces the lifetime record from the save, or seeds it on a fresh install.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StatsManager : MonoBehaviour
{
    /// <summary>
    /// Singleton handle set in Awake; missions and ResetBugTips reach the stats through it.
    /// </summary>
    public static StatsManager instance;

    /// <summary>
    /// Raised from OnLandOnPlatform only when a tracked jump ends on a platform other than the last
    /// one; the origin types are those of the platform the jump left, or null after a water landing
    /// or Reset.
    /// </summary>
    public delegate void JumpCompleted(float JumpDistance, Platform.PlatformType[] OriginPlatformTypes, Platform LandedPlatfrom);
    public event JumpCompleted OnJumpCompleted;


#region Session Stats
    public PlayerStats m_SessionStats = new PlayerStats();
    /// <summary>
    /// Progress at which the open jump started, or -1 when none is open; starts are clamped to at
    /// least 0, so any open value passes the &gt;= 0 checks.
    /// </summary>
    private float m_DistanceOnLastJump;
    /// <summary>
    /// Same convention for the open wing-flight segment and, below, the open balloon segment.
    /// </summary>
    private float m_DistanceOnLastWingFlap;
    private float m_DistanceOnLastBubbleActivate;

    public int m_LastSessionFinalRankPoints;
#endregion

#region All Time Stats
    public PlayerStats m_AllTimeStats = new PlayerStats();
#endregion

    /// <summary>
    /// Used to ignore repeat landings on the same platform; it is null at start, after Reset and
    /// after a water landing.
    /// </summary>
    private Platform m_LastLandedOnPlatform;
    /// <summary>
    /// Types of that platform, reported as the origin of the next completed jump.
    /// </summary>
    private Platform.PlatformType[] m_OriginPlatformTypes;

    /// <summary>
    /// Returns 0 when no jump is open, otherwise current progress minus the start; a jump from 12.5
    /// that is now at 15 gives 2.5.
    /// </summary>
    public float GetCurJumpDistance()
    {
        if (m_DistanceOnLastJump < 0.0f)
        {
            return 0.0f;
        }

        return Frog.instance.m_fGameProgress - m_DistanceOnLastJump;
    }

    /// <summary>
    /// Session and lifetime parts are kept apart during a run and summed here; OnGameOver adds the
    /// session into the lifetime record before Reset zeroes it, so the sum carries on across runs
    /// without a drop.
    /// </summary>
    public float GetCurTotalGameplayTime()
    {
        return (m_SessionStats.m_TotalGameplayTime + m_AllTimeStats.m_TotalGameplayTime);
    }

    /// <summary>
    /// OnTongueUsed zeroes both parts together, so this sum is the time since the last non-tap
    /// tongue use.
    /// </summary>
    public float GetTimeSinceLastTongueUse_Ground()
    {
        return m_SessionStats.m_TimeSinceGroundTongue + m_AllTimeStats.m_TimeSinceGroundTongue;
    }

    /// <summary>
    /// Both parts are zeroed only by non-tap tongue uses made during a jump.
    /// </summary>
    public float GetTimeSinceLastTongueUse_Air()
    {
        return (m_SessionStats.m_TimeSinceAirTongue + m_AllTimeStats.m_TimeSinceAirTongue);
    }

    /// <summary>
    /// Both parts are zeroed on every wing flap; the session part grows in Update only while wing
    /// flaps remain.
    /// </summary>
    public float GetTimeWingsUnused()
    {
        return (m_SessionStats.m_TimeWingsUnused + m_AllTimeStats.m_TimeWingsUnused);
    }

    /// <summary>
    /// Both parts are zeroed on any bubble change.
    /// </summary>
    public float GetTimeBalloonUnused()
    {
        return (m_SessionStats.m_TimeBalloonUnsed + m_AllTimeStats.m_TimeBalloonUnsed);
    }

    /// <summary>
    /// A demo counts as done if either record has its flag; at game over the lifetime flags are
    /// OR-combined with the session ones.
    /// </summary>
    public bool WasBalloonDemoDone()
    {
        return (m_SessionStats.m_BalloonUseDemonstrated || m_AllTimeStats.m_BalloonUseDemonstrated);
    }

    public bool WasWingDemoDone()
    {
        return (m_SessionStats.m_WingUseDemonstrated || m_AllTimeStats.m_WingUseDemonstrated);
    }

    public bool WasWingWaterDemoDone()
    {
        return (m_SessionStats.m_WingUseDemonstratedWater || m_AllTimeStats.m_WingUseDemonstratedWater);
    }

    /// <summary>
    /// Banked wing distance for this run plus any open segment: 30 banked and a flight started at
    /// 100 that is now at 108 gives 38.
    /// </summary>
    public float GetProgressWithWingsThisSession()
    {
        float sessionCurFlapDist = 0;
        if (m_DistanceOnLastWingFlap >= 0)
        {
            sessionCurFlapDist = Frog.instance.m_fGameProgress - m_DistanceOnLastWingFlap;
        }

        return m_SessionStats.m_TotalDistanceTravelledWithWings + sessionCurFlapDist;
    }
    
    /// <summary>
    /// Balloon counterpart, using the open bubble segment.
    /// </summary>
    public float GetProgressWithBalloonThisSession()
    {
        float sessionCurHeliumDist = 0;
        if (m_DistanceOnLastBubbleActivate >= 0)
        {
            sessionCurHeliumDist = Frog.instance.m_fGameProgress - m_DistanceOnLastBubbleActivate;
        }

        return m_SessionStats.m_TotalDistanceTravelledWithBalloon + sessionCurHeliumDist;
    }

    void Awake()
    {
        instance = this;

        m_SessionStats = new PlayerStats();
        m_AllTimeStats = new PlayerStats();

        SaveGame.OnLoad += OnLoad;
    }

    public void OnLoad()
    {
        if (SaveGame.instance.m_PlayerProgress.StatsHistory != null)
        {
            // The saved record becomes the lifetime record as loaded.
            m_AllTimeStats = SaveGame.instance.m_PlayerProgress.StatsHistory;

            // Saved per-type arrays that are shorter than the session arrays, which Reset sizes
            // from the current enum counts, are grown by Array.Resize. It keeps the old entries
            // and fills the new ones with 0 or false. This matters because
            // AppendSessionStatsToAllTime indexes the session arrays up to the lifetime lengths.
            if (m_AllTimeStats.m_NumPlatformsLandedOn_ByType.Length < m_SessionStats.m_NumPlatformsLandedOn_ByType.Length)
                Array.Resize(ref m_AllTimeStats.m_NumPlatformsLandedOn_ByType, m_SessionStats.m_NumPlatformsLandedOn_ByType.Length);

            if (m_AllTimeStats.m_NumBugsEatenByType.Length < m_SessionStats.m_NumBugsEatenByType.Length)
                Array.Resize(ref m_AllTimeStats.m_NumBugsEatenByType, m_SessionStats.m_NumBugsEatenByType.Length);

            if (m_AllTimeStats.m_BugTipShown.Length < m_SessionStats.m_BugTipShown.Length)
                Array.Resize(ref m_AllTimeStats.m_BugTipShown, m_SessionStats.m_BugTipShown.Length);
        }
        else
        {
            // Fresh Install
            Reset();
            // The freshly reset session record becomes the lifetime record, and the session starts
            // with a new one.
            m_AllTimeStats = m_SessionStats;
            m_SessionStats = new PlayerStats();

            // Idle timers are seeded in the lifetime record, so the summed getters start high:
            // ground tongue time at the tutorial's ground threshold, air tongue time at half of
            // its air threshold, and wing and balloon idle time at 2000.
            m_AllTimeStats.m_TimeSinceGroundTongue = Tutorial.instance.m_ShowTutorialAfterNoTongueOnGround;
            m_AllTimeStats.m_TimeSinceAirTongue = Tutorial.instance.m_ShowTutorialAfterNoTongueInAir / 2.0f;
            m_AllTimeStats.m_TimeWingsUnused = 2000.0f;
            m_AllTimeStats.m_TimeBalloonUnsed = 2000.0f;
        }
    }

    void CalculateFinalRankPoints()
    {
        // The run score is the saved rank points plus per-bug and per-platform points, plus a base
        // award and a level-scaled bonus for each mission finished this run. For example, 100
        // saved, 5 bugs at 2, 10 platforms at 1 and one mission at base 50 with level index 2 and
        // bonus 10 give 100 + 10 + 10 + 70 = 190.
        int RankPoints = SaveGame.instance.m_PlayerProgress.ToadRankPoints;
        m_LastSessionFinalRankPoints = RankPoints + (m_SessionStats.m_NumBugsEaten * ToadRankSystem.instance.m_PointsPerBug) +
                                   (m_SessionStats.m_NumPlatformsLandedOn * ToadRankSystem.instance.m_PointsPerPlatform);

        // The list of missions finished this run is read from the Menu on the HUD object.
        List <BaseMission> mList = HUD.instance.GetComponent<Menu>().m_listMissionsCompleteThisSession;

        for (int i = 0; i < mList.Count; i++)
        {
            BaseMission mission = mList[i];
            m_LastSessionFinalRankPoints += ToadRankSystem.instance.m_PointsPerMission + (mission.GetComponent<MissionLevel>().m_LevelIndex * ToadRankSystem.instance.m_MissionLevelPointBonus);
        }
    }

    void Start()
    {
        // Session arrays and segment sentinels are set before any gameplay event can arrive.
        Reset();

        Poster.OnTakePoster += OnPosterTaken;
        Frog.OnJumpFromPlatform += OnJumpFromPlatform;
        Frog.OnLandOnPlatform += OnLandOnPlatform;
        Frog.OnLandInWater += OnLandInWater;
        Frog.OnBubbleChanged += OnBubbleChange;
        Frog.OnWingFlap += OnWingFlap;
        ButterFly.OnButterflyScared += OnButterflyScared;
        Bug.OnBugEaten += OnBugEaten;
        BugTips.OnBugTipShown += OnBugTipShown;
        // A scene reset clears the session without merging it into the lifetime record.
        Frog.OnSceneReset += Reset;
        Owl.OnEscapedOwl += OnEscapedOwl;
        Tongue.OnTongueUsed += OnTongueUsed;
        Blimp.OnEscapeBlimp += Blimp_OnEscapeBlimp;

        BaseMission.OnMissionComplete += HandleOnSingleMissionComplete;
    }

    void Update()
    {
        // Stats accrue only during unpaused play; unscaled delta time keeps the timers in real
        // seconds whatever the time scale.
        if (Frog.instance.GameState == Frog.GameStatus.Playing && GameManager.instance.GetPauseReason() == GameManager.PauseReason.NotPaused)
        {
            float dt = Time.unscaledDeltaTime;

            // Total and best distance for a single run are both the current progress; at the
            // merge, totals are summed and bests take the maximum.
            m_SessionStats.m_BestDistance = m_SessionStats.m_TotalDistance = Frog.instance.m_fGameProgress;

            m_SessionStats.m_TotalGameplayTime     += dt;
            m_SessionStats.m_TimeSinceAirTongue    += dt;
            m_SessionStats.m_TimeSinceGroundTongue += dt;

            // The wing idle timer runs only while wing flaps are available; because of the
            // else-if, the balloon idle timer runs only in frames with no wing flaps but at least
            // one bubble.
            if (Frog.instance.GetNumWingFlaps() > 0)
            {
                m_SessionStats.m_TimeWingsUnused += dt;
            }

            else if (Frog.instance.GetNumBubbles() > 0)
            {
                m_SessionStats.m_TimeBalloonUnsed += dt;
            }
        }
    }

    void Blimp_OnEscapeBlimp()
    {
        m_SessionStats.m_NumBlimpsEscaped++;
    }

    public void OnGameOver()
    {
        // Owl and NightOwl deaths both count as bird deaths; other death types add no death count.
        switch (Frog.instance.m_LastDeathType)
        {
            case Frog.DeathTypes.Blimp: m_SessionStats.m_NumDeathsByBlimp++;
                break;
            case Frog.DeathTypes.Owl: m_SessionStats.m_NumDeathsByBird++;
                break;
            case Frog.DeathTypes.NightOwl: m_SessionStats.m_NumDeathsByBird++;
                break;
            case Frog.DeathTypes.Crocodile: m_SessionStats.m_NumDeathsByCrocodile++;
                break;
        }

        // Order matters: scoring and the HUD summary read the session stats before the merge, and
        // Reset must come after the merge or the run's stats would be lost.
        CalculateFinalRankPoints();
        HUD.instance.GetComponent<Menu>().PopulateLastSessionData();
        GameServices.instance.PostDistance(m_SessionStats.m_BestDistance);
        // A wing or balloon segment still open at death is banked before the merge.
        m_SessionStats.m_TotalDistanceTravelledWithWings = GetProgressWithWingsThisSession();
        m_SessionStats.m_TotalDistanceTravelledWithBalloon = GetProgressWithBalloonThisSession();
        
        AppendSessionStatsToAllTime();
        Reset();
    }

    void AppendSessionStatsToAllTime()
    {
        m_AllTimeStats.m_NumSuccessfulJumps += m_SessionStats.m_NumSuccessfulJumps;
        m_AllTimeStats.m_NumPlatformsLandedOn += m_SessionStats.m_NumPlatformsLandedOn;

        // Loops run to the lifetime array lengths, which OnLoad keeps at least as long as the
        // session arrays.
        for (int i = 0; i < m_AllTimeStats.m_NumPlatformsLandedOn_ByType.Length; i++)
        {
            m_AllTimeStats.m_NumPlatformsLandedOn_ByType[i] += m_SessionStats.m_NumPlatformsLandedOn_ByType[i];
        }

        m_AllTimeStats.m_NumPostersTaken += m_SessionStats.m_NumPostersTaken;
        m_AllTimeStats.m_NumBugsEaten += m_SessionStats.m_NumBugsEaten;

        for (int i = 0; i < m_AllTimeStats.m_NumBugsEatenByType.Length; i++)
        {
            m_AllTimeStats.m_NumBugsEatenByType[i] += m_SessionStats.m_NumBugsEatenByType[i];
        }

        // Tip and demo flags are combined with OR, so once set in any run they stay set until
        // ResetBugTips clears the tips.
        for (int i = 0; i < m_AllTimeStats.m_BugTipShown.Length; i++)
        {
            m_AllTimeStats.m_BugTipShown[i] |= m_SessionStats.m_BugTipShown[i];
        }

        m_AllTimeStats.m_BalloonUseDemonstrated            |= m_SessionStats.m_BalloonUseDemonstrated;
        m_AllTimeStats.m_WingUseDemonstrated               |= m_SessionStats.m_WingUseDemonstrated;
        m_AllTimeStats.m_WingUseDemonstratedWater          |= m_SessionStats.m_WingUseDemonstratedWater;
        m_AllTimeStats.m_NumButterfliesScared              += m_SessionStats.m_NumButterfliesScared;
        m_AllTimeStats.m_NumCrocodileSaves                 += m_SessionStats.m_NumCrocodileSaves;
        m_AllTimeStats.m_NumWingFlaps                      += m_SessionStats.m_NumWingFlaps;
        m_AllTimeStats.m_TotalDistanceTravelledWithWings   += m_SessionStats.m_TotalDistanceTravelledWithWings;
        m_AllTimeStats.m_NumBalloonsUsed                   += m_SessionStats.m_NumBalloonsUsed;
        m_AllTimeStats.m_TotalDistanceTravelledWithBalloon += m_SessionStats.m_TotalDistanceTravelledWithBalloon;
        m_AllTimeStats.m_NumDeathsByCrocodile              += m_SessionStats.m_NumDeathsByCrocodile;
        m_AllTimeStats.m_NumBirdsEscaped                   += m_SessionStats.m_NumBirdsEscaped;
        m_AllTimeStats.m_NumDeathsByBird                   += m_SessionStats.m_NumDeathsByBird;
        m_AllTimeStats.m_NumBlimpsEscaped                  += m_SessionStats.m_NumBlimpsEscaped;
        m_AllTimeStats.m_NumDeathsByBlimp                  += m_SessionStats.m_NumDeathsByBlimp;
        m_AllTimeStats.m_TotalDistance                     += m_SessionStats.m_TotalDistance;
        // Bests take the maximum of the two records and the other stats are summed; the
        // play-session count grows by one per merge.
        m_AllTimeStats.m_BestDistance                      = Mathf.Max(m_AllTimeStats.m_BestDistance, m_SessionStats.m_BestDistance);
        m_AllTimeStats.m_BestSuccessfulJumpDistance        = Mathf.Max(m_AllTimeStats.m_BestSuccessfulJumpDistance, m_SessionStats.m_BestSuccessfulJumpDistance);
        m_AllTimeStats.m_NumMissionsCleared                += m_SessionStats.m_NumMissionsCleared;
        m_AllTimeStats.m_TotalGameplayTime                 += m_SessionStats.m_TotalGameplayTime;
        m_AllTimeStats.m_TimeWingsUnused                   += m_SessionStats.m_TimeWingsUnused;
        m_AllTimeStats.m_TimeBalloonUnsed                  += m_SessionStats.m_TimeBalloonUnsed;
        m_AllTimeStats.m_TimeSinceAirTongue                += m_SessionStats.m_TimeSinceAirTongue;
        m_AllTimeStats.m_TimeSinceGroundTongue             += m_SessionStats.m_TimeSinceGroundTongue;
        m_AllTimeStats.m_NumPlaySessions++;


        // Achievement progress is posted from this run's distance at four scales; a run of 500
        // posts 1000, 500, 200 and 100.
        GameServices.instance.PostAchievement("ACHIEVEMENT_ID_DISTANCE_1", m_SessionStats.m_TotalDistance * 2);
        GameServices.instance.PostAchievement("ACHIEVEMENT_ID_DISTANCE_2", m_SessionStats.m_TotalDistance);
        GameServices.instance.PostAchievement("ACHIEVEMENT_ID_DISTANCE_3", m_SessionStats.m_TotalDistance / 2.5f);
        GameServices.instance.PostAchievement("ACHIEVEMENT_ID_DISTANCE_4", m_SessionStats.m_TotalDistance / 5);
    }

    private void HandleOnSingleMissionComplete(BaseMission mission)
    {
        m_SessionStats.m_NumMissionsCleared++;
    }

    void OnJumpFromPlatform(Platform p,float NormalizedCharge)
    {
        // Opens a jump segment; clamping at 0 keeps the start valid for the >= 0 checks.
        m_DistanceOnLastJump = Mathf.Max(0.0f, Frog.instance.m_fGameProgress);
    }

    void OnLandOnPlatform(Platform p)
    {
        // Landing again on the same platform adds no counts. A landing counts as a successful jump
        // only when a previous platform is known, so the first landing of a run, or the first
        // after water, counts only as a platform.
        if (p != m_LastLandedOnPlatform)
        {
            if (m_LastLandedOnPlatform != null)
            {
                m_SessionStats.m_NumSuccessfulJumps++;
            }

            m_SessionStats.m_NumPlatformsLandedOn++;
            // A platform with several types counts once under each; the enum value is used as the
            // array index.
            for (int i = 0; i < p.m_Types.Length; i++)
            {
                m_SessionStats.m_NumPlatformsLandedOn_ByType[(int)p.m_Types[i]]++;
            }
        }

        // An open jump segment is closed here. The best jump distance is updated even on a repeat
        // landing, but the event is raised only for a new platform; a start of 20 and a landing at
        // 27.5 give 7.5.
        if (m_DistanceOnLastJump >= 0.0f)
        {
            float JumpDist = Frog.instance.m_fGameProgress - m_DistanceOnLastJump;
            m_SessionStats.m_BestSuccessfulJumpDistance = Mathf.Max(m_SessionStats.m_BestSuccessfulJumpDistance, JumpDist);

            if (p != m_LastLandedOnPlatform && OnJumpCompleted != null)
            {
                OnJumpCompleted(JumpDist, m_OriginPlatformTypes, p);
            }

            m_DistanceOnLastJump = -1.0f;
        }

        // Landing also ends a wing flight and banks its distance.
        if (m_DistanceOnLastWingFlap >= 0.0f)
        {
            m_SessionStats.m_TotalDistanceTravelledWithWings += Frog.instance.m_fGameProgress - m_DistanceOnLastWingFlap;
            m_DistanceOnLastWingFlap = -1.0f;
        }

        // These are stored last, so the event above reports the types of the platform the jump
        // left.
        m_LastLandedOnPlatform = p;
        m_OriginPlatformTypes = p.m_Types;
    }

    void OnWingFlap()
    {
        m_SessionStats.m_TimeWingsUnused = 0.0f;
        m_AllTimeStats.m_TimeWingsUnused = 0.0f;

        // Each flap closes the previous wing segment and opens a new one, so flaps at 40 and then
        // 46 bank 6 and restart the segment from 46.
        if (m_DistanceOnLastWingFlap >= 0.0f)
        {
            m_SessionStats.m_TotalDistanceTravelledWithWings += Frog.instance.m_fGameProgress - m_DistanceOnLastWingFlap;
            m_DistanceOnLastWingFlap = -1.0f;
        }

        // A flap with no open jump opens one, so a flight started from water is measured as a jump
        // when it lands.
        if (m_DistanceOnLastJump == -1.0f)
        {
            m_DistanceOnLastJump = Mathf.Max(0.0f, Frog.instance.m_fGameProgress);
        }

        m_SessionStats.m_NumWingFlaps++;
        m_DistanceOnLastWingFlap = Mathf.Max(0.0f, Frog.instance.m_fGameProgress);
    }

    void OnBubbleChange (bool BubbleIsOn)
    {
        // Turning a bubble on and turning it off both zero the balloon idle time.
        m_SessionStats.m_TimeBalloonUnsed = 0.0f;
        m_AllTimeStats.m_TimeBalloonUnsed = 0.0f;

        if (BubbleIsOn)
        {
            // A bubble ends any wing flight in progress.
            if (m_DistanceOnLastWingFlap >= 0.0f)
            {
                m_SessionStats.m_TotalDistanceTravelledWithWings += Frog.instance.m_fGameProgress - m_DistanceOnLastWingFlap;
                m_DistanceOnLastWingFlap = -1.0f;
            }

            // Any still-open balloon segment is banked before the new one starts.
            if (m_DistanceOnLastBubbleActivate >= 0.0f)
            {
                m_SessionStats.m_TotalDistanceTravelledWithBalloon += Frog.instance.m_fGameProgress - m_DistanceOnLastBubbleActivate;
                m_DistanceOnLastBubbleActivate = -1.0f;
            }

            m_DistanceOnLastBubbleActivate = Mathf.Max(0.0f, Frog.instance.m_fGameProgress);
            m_SessionStats.m_NumBalloonsUsed++;
        }
        else
        {
            if (m_DistanceOnLastBubbleActivate >= 0.0f)
            {
                m_SessionStats.m_TotalDistanceTravelledWithBalloon += Frog.instance.m_fGameProgress - m_DistanceOnLastBubbleActivate;
                m_DistanceOnLastBubbleActivate = -1.0f;
            }
            else
            {
                // Turning a bubble off with no open segment is only logged; nothing is banked.
                Debug.LogError("How can a bubble be stopped and stats not know when it started?");
            }
        }
    }

    void OnEscapedOwl()
    {
        m_SessionStats.m_NumBirdsEscaped++;
    }

    void OnTongueUsed(bool bActivatedByTap)
    {
        // Tap-activated uses leave the idle timers alone.
        if (bActivatedByTap)
        {
            return;
        }

        // A use during a jump zeroes both the air and ground timers; a use outside a jump zeroes
        // only the ground timer.
        if (Frog.instance.IsInJump())
        {
            m_SessionStats.m_TimeSinceAirTongue = 0.0f;
            m_AllTimeStats.m_TimeSinceAirTongue = 0.0f;
        }

        m_SessionStats.m_TimeSinceGroundTongue = 0.0f;
        m_AllTimeStats.m_TimeSinceGroundTongue = 0.0f;
    }

    void OnLandInWater()
    {
        // Water ends a wing flight, banking its distance, and cancels the open jump without
        // crediting any distance or raising the event.
        if (m_DistanceOnLastWingFlap >= 0.0f)
        {
            m_SessionStats.m_TotalDistanceTravelledWithWings += Frog.instance.m_fGameProgress - m_DistanceOnLastWingFlap;
            m_DistanceOnLastWingFlap = -1.0f;
        }

        m_DistanceOnLastJump = -1.0f;
        m_LastLandedOnPlatform = null;
        m_OriginPlatformTypes = null;
    }

    void OnPosterTaken()
    {
        m_SessionStats.m_NumPostersTaken++;
    }

    void OnBugEaten(Bug.FlyType type)
    {
        // Eating a bug counts as a non-tap tongue use for the idle timers.
        OnTongueUsed(false);

        m_SessionStats.m_NumBugsEaten++;
        // The bug type's enum value indexes the per-type array.
        m_SessionStats.m_NumBugsEatenByType[(int)type]++;
    }

    void OnBugTipShown(Bug.FlyType type)
    {
        m_SessionStats.m_BugTipShown[(int)type] = true;
    }

    void OnButterflyScared()
    {
        m_SessionStats.m_NumButterfliesScared++;
    }

    public void Reset()
    {
        // Only the session record and segment tracking are cleared; the lifetime record is
        // untouched.
        m_SessionStats.m_NumSuccessfulJumps = 0;
        m_SessionStats.m_NumPlatformsLandedOn = 0;
        // Per-type arrays are recreated with one slot per enum name, so indexing by enum value
        // assumes the values run from 0 without gaps.
        m_SessionStats.m_NumPlatformsLandedOn_ByType = new int[Platform.PlatformType.GetNames(typeof(Platform.PlatformType)).Length];
        m_SessionStats.m_NumPostersTaken = 0;
        m_SessionStats.m_NumBugsEaten = 0;
        m_SessionStats.m_NumBugsEatenByType = new int[System.Enum.GetNames(typeof(Bug.FlyType)).Length];
        m_SessionStats.m_NumButterfliesScared = 0;
        m_SessionStats.m_BugTipShown = new bool[System.Enum.GetNames(typeof(Bug.FlyType)).Length];
        m_SessionStats.m_NumCrocodileSaves = 0;
        m_SessionStats.m_NumWingFlaps = 0;
        m_SessionStats.m_TotalDistanceTravelledWithWings = 0;
        m_SessionStats.m_NumBalloonsUsed = 0;
        m_SessionStats.m_TotalDistanceTravelledWithBalloon = 0;
        m_SessionStats.m_NumDeathsByCrocodile = 0;
        m_SessionStats.m_NumBirdsEscaped = 0;
        m_SessionStats.m_NumDeathsByBird = 0;
        m_SessionStats.m_NumBlimpsEscaped = 0;
        m_SessionStats.m_NumDeathsByBlimp = 0;
        m_SessionStats.m_TotalDistance = 0;
        m_SessionStats.m_BestDistance = 0;
        m_SessionStats.m_BestSuccessfulJumpDistance = 0;
        m_SessionStats.m_NumMissionsCleared = 0;
        m_SessionStats.m_TotalGameplayTime = 0;
        m_SessionStats.m_TimeBalloonUnsed = 0;
        m_SessionStats.m_TimeWingsUnused = 0;
        m_SessionStats.m_TimeSinceAirTongue = 0.0f;
        m_SessionStats.m_TimeSinceGroundTongue = 0.0f;
        m_SessionStats.m_NumPlaySessions = 0;

        // All three segment starts go to -1, meaning none is open.
        m_DistanceOnLastJump = -1.0f;
        m_DistanceOnLastWingFlap = -1.0f;
        m_DistanceOnLastBubbleActivate = -1.0f;
        m_LastLandedOnPlatform = null;
        m_OriginPlatformTypes = null;
    }

    public void ResetBugTips()
    {
        // Clears the lifetime tip flags for the five listed bug types; session flags are left as
        // they are, so a tip shown earlier in this run is OR-ed back in at the merge.
        StatsManager.instance.m_AllTimeStats.m_BugTipShown[(int)Bug.FlyType.LadyBug]        = false;
        StatsManager.instance.m_AllTimeStats.m_BugTipShown[(int)Bug.FlyType.ButterFly]        = false;
        StatsManager.instance.m_AllTimeStats.m_BugTipShown[(int)Bug.FlyType.DragonFly]     = false;
        StatsManager.instance.m_AllTimeStats.m_BugTipShown[(int)Bug.FlyType.FireFly]  = false;
        StatsManager.instance.m_AllTimeStats.m_BugTipShown[(int)Bug.FlyType.Fly]           = false;
    }
}
