using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Marked Serializable so the whole record can be stored by a serializer.
/// </summary>
[Serializable]
public class PlayerStats
{
    public int m_NumSuccessfulJumps;


    public int m_NumPlatformsLandedOn;
    public int[] m_NumPlatformsLandedOn_ByType;

    public int m_NumPostersTaken;

    public int m_NumBugsEaten;
    public int[] m_NumBugsEatenByType;

    public int m_NumButterfliesScared;

    public int m_NumCrocodileSaves;

    public int m_NumWingFlaps;
    public float m_TotalDistanceTravelledWithWings;

    public int m_NumBalloonsUsed;
    public float m_TotalDistanceTravelledWithBalloon;

    public int m_NumDeathsByCrocodile;

    public int m_NumBirdsEscaped;
    public int m_NumDeathsByBird;

    public int m_NumBlimpsEscaped;
    public int m_NumDeathsByBlimp;

    public float m_TotalDistance;

    public float m_BestSuccessfulJumpDistance;
    public float m_BestDistance;

    public int m_NumMissionsCleared;

    public float m_TotalGameplayTime;

    public bool[] m_BugTipShown;

    public bool m_BalloonUseDemonstrated;
    public bool m_WingUseDemonstrated;
    public bool m_WingUseDemonstratedWater;
    /// <summary>
    /// These timers start at zero for a new record.
    /// </summary>
    public float m_TimeSinceGroundTongue = 0;
    public float m_TimeSinceAirTongue = 0;
    public float m_TimeWingsUnused = 0;
    public float m_TimeBalloonUnsed = 0;


    public int m_NumPlaySessions = 0;

    /// <summary>
    /// Each per-type array is sized by its enum's count member (NumPlatformTypes, NumFlyTypes). That member must stay last, and new
    /// types must be added before it. Index these arrays with the enum value cast to int.
    /// </summary>
    public PlayerStats()
    {
        m_NumPlatformsLandedOn_ByType = new int[(int)Platform.PlatformType.NumPlatformTypes];
        m_NumBugsEatenByType = new int[(int)Bug.FlyType.NumFlyTypes];
        m_BugTipShown = new bool[(int)Bug.FlyType.NumFlyTypes];
    }
}
