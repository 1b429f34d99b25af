/*
 * Counts every tongue use, tap-activated or not, and completes the mission once the count reaches
 * m_TongueUse within one run; enabling and scene resets restart the count.
 */
using UnityEngine;

public class UseTongue : BaseMission
{
    public int m_TongueUse;
    private int m_UseCounter = 0;


    public override string GetDisplayName()
    {
        return string.Format("Use Tongue " + m_TongueUse + " times in a single run");
    }

    public void Reset()
    {
        m_UseCounter = 0;
    }

    void OnEnable()
    {
        Reset();
        Tongue.OnTongueUsed += OnUseTongue;
        Frog.OnSceneReset += Reset;
    }

    void OnDisable()
    {
        Tongue.OnTongueUsed -= OnUseTongue;
        Frog.OnSceneReset -= Reset;
    }

    void OnUseTongue(bool bTapActivation)
    {
        m_UseCounter++;

        if (m_UseCounter >= m_TongueUse && !m_Completed)
        {
            Complete();
        }

        else
        {
            ShowProgress("Use Tongue " + m_TongueUse + " times in a single run (" + GetProgress() + "%)");
        }
    }

    /// <summary>
    /// Reports the percentage of the target, capped at 100; 3 of 4 uses gives 75.
    /// </summary>
    public override int GetProgress()
    {
        float val = ((float)m_UseCounter / (float)m_TongueUse) * 100;

        return (int)Mathf.Min(100, val);
    }
}
