/*
 * Counts successful jumps reported by StatsManager and completes the mission once the count
 * reaches m_NumberOfJumps, showing percentage progress on each jump before that. The count resets
 * when the component is enabled and on every Frog scene reset, so it covers a single run.
 */
using UnityEngine;

public class NumberOfJumpsMission : BaseMission
{
    public int m_NumberOfJumps = 3;

    private int m_JumpCounter = 0;

    public override string GetDisplayName()
    {
        return string.Format("Complete " + m_NumberOfJumps.ToString() + " Succesful jumps");

    }

    private void Reset()
    {
        m_JumpCounter = 0;
    }

    void OnEnable()
    {
        Reset();
        StatsManager.instance.OnJumpCompleted += OnJumpEnded;
        Frog.OnSceneReset += Reset;
    }

    void OnDisable()
    {
        StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
        Frog.OnSceneReset -= Reset;
    }

    private void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform)
    {
        m_JumpCounter++;
        // After completion, later jumps take the else branch and show progress capped at 100%.
        if (m_JumpCounter >= m_NumberOfJumps && !m_Completed)
        {
            Complete();
        }
        else
        {
            ShowProgress("Complete " + m_NumberOfJumps.ToString() + " Succesful jumps  (" + GetProgress() + "%)");
        }
    }

    public override int GetProgress()
    {
        // The int cast truncates: 2 of 3 jumps gives 66.67, which is returned as 66.
        float fProgress = (((float)m_JumpCounter) / ((float)this.m_NumberOfJumps))*100.0f;
        return (int)Mathf.Min(100, fProgress);
    }
}
