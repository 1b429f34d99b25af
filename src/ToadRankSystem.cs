/*
 * Maps rank points to a rank index through ascending thresholds in m_ToadRankTargets, and Awake
 * builds ten defaults when none are configured. OnLoad, subscribed to SaveGame.OnLoad, seeds the
 * summary start and final ranks from saved points. The unlock queries test which entries of
 * m_ToadUnlockRanks fall between those two ranks.
 */
using UnityEngine;



public class ToadRankSystem : MySingleton<ToadRankSystem> 
{
    public enum ToadID { ToadGreen = 0, ToadBlue = 1, ToadOrange = 2, ToadPurple = 3 }

    public int m_PointsPerPlatform;
    public int m_PointsPerBug;
    public int m_PointsPerMission;
    public int m_MissionLevelPointBonus;

    public int[] m_ToadRankTargets; // Rank fro 0 --> array_size - 1

    public int[] m_ToadUnlockRanks; // target rank to unlock them

    // MENU PARAMS
    public int m_SummeryStartingRank;
    public int m_SummeryFinalRank;

	void Awake ()
    {
        if (m_ToadRankTargets == null || m_ToadRankTargets.Length == 0)
        {
            // Example with 10 per bug, 2 per platform, 50 per mission and bonus 25: test_pts is
            // 500. For i = 1 the multiplier is (50 + 75) / 50 = 2.5, so 1250 rounds up to 1300.
            // For i = 2 the multiplier is 4, adding 2000 for a total of 3300.
            int test_pts = m_PointsPerBug * 10 + m_PointsPerPlatform * 50 + m_PointsPerMission * 6;

            m_ToadRankTargets = new int[10];

            m_ToadRankTargets[0] = 0;
            for(int i = 1; i < 10; ++i)
            {
                float mission_level_mult = (float)(m_PointsPerMission + m_MissionLevelPointBonus * 3 * i) / (float)(m_PointsPerMission);
                int rank_delta = Mathf.CeilToInt(test_pts * mission_level_mult / 100f) * 100;
                if (i == 0)
                {
                    m_ToadRankTargets[i] = rank_delta;
                }
                else
                {
                    m_ToadRankTargets[i] = m_ToadRankTargets[i - 1] + rank_delta;
                }
            }
        }

        SaveGame.OnLoad += OnLoad;
	}

    public void OnLoad()
    {
        m_SummeryStartingRank = m_SummeryFinalRank = GetRankFromPoints(SaveGame.instance.m_PlayerProgress.ToadRankPoints);
    }

    public int GetToadMostUpdatedRank()
    {
        return m_SummeryFinalRank;
    }

    /// <summary>
    /// Scans in array order and returns the gap to the first unlock rank above the final rank, e.g.
    /// unlock ranks 0, 3, 6 and final rank 4 give 2; returns -1 when none is higher.
    /// </summary>
    public int GetNumberOfRanksForToadUnlock()
    {
        for (int i = 0; i < m_ToadUnlockRanks.Length; ++i)
        {
            if (m_ToadUnlockRanks[i] > m_SummeryFinalRank)
            {
                return m_ToadUnlockRanks[i] - m_SummeryFinalRank;
            }
        }

        return -1;
    }

    public bool IsToadUnlocked(int index)
    {
        // not doing rank unlocks for release...
        return true;
    }

    /// <summary>
    /// Rank is one less than the first threshold above pts, floored at 0: with 0, 1300, 3300, 2000
    /// points gives 1 and negative points give 0. At or past the last threshold it returns the top
    /// rank.
    /// </summary>
    public int GetRankFromPoints(int pts)
    {
        for (int i = 0; i < m_ToadRankTargets.Length; ++i)
        {
            if (m_ToadRankTargets[i] > pts)
            {
                return Mathf.Max(i - 1, 0);
            }
        }

        return m_ToadRankTargets.Length - 1;
    }
    /// <summary>
    /// Ranks past the table need int.MaxValue points; negative ranks need 0.
    /// </summary>
    public int GetPointsNeededForRank(int rank)
    {
        if (rank < m_ToadRankTargets.Length && rank >= 0)
        {
            return m_ToadRankTargets[rank];
        }
        else if (rank >= m_ToadRankTargets.Length)
        {
            return int.MaxValue;
        }

        return 0;
    }

    public int GetMaxRank()
    {
        return m_ToadRankTargets.Length - 1;
    }
    public bool AchievedMaxRank(int rank)
    {
        if (rank >= m_ToadRankTargets[m_ToadRankTargets.Length - 1])
        {
            return true;
        }

        return false;
    }

    public void SetSummeryRankPoints(int StartingPts, int FinalPts)
    {
        m_SummeryStartingRank = GetRankFromPoints(StartingPts);
        m_SummeryFinalRank = GetRankFromPoints(FinalPts);
    }
    /// <summary>
    /// True when the rank rose and some unlock rank lies in (start, final], e.g. start 2, final 4
    /// and unlocks 0, 3, 6 match via 3.
    /// </summary>
    public bool IsToadJustUnlocked()
    {
        if (m_SummeryFinalRank > m_SummeryStartingRank)
        {
            for (int i = 0; i < m_ToadUnlockRanks.Length; ++i)
            {
                if (m_SummeryStartingRank < m_ToadUnlockRanks[i] && m_ToadUnlockRanks[i] <= m_SummeryFinalRank)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Scans from the end, so the highest crossed index wins: start 1, final 7 with unlocks 0, 3, 6
    /// returns 2.
    /// </summary>
    public int GetJustUnlockedToadIndex()
    {
        if (m_SummeryFinalRank > m_SummeryStartingRank)
        {
            for (int i = m_ToadUnlockRanks.Length - 1; i >= 0; --i)
            {
                if (m_SummeryStartingRank < m_ToadUnlockRanks[i] && m_ToadUnlockRanks[i] <= m_SummeryFinalRank)
                {
                    return i;
                }
            }
        }

        return -1;

    }

}
