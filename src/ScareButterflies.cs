/*
 * Counts butterfly-scared events and completes the mission when the count reaches
 * m_NumberOfButterflies; until then each scare shows percentage progress. The count resets only
 * when the component is enabled.
 */
using UnityEngine;

public class ScareButterflies : BaseMission
{
    public int m_NumberOfButterflies;

    private int m_Scared = 0;

    public override string GetDisplayName()
    {
        return string.Format("Scare " + m_NumberOfButterflies.ToString() + " Butterflies in a single run");

    }

    private void OnEnable()
    {
        m_Scared = 0;
        ButterFly.OnButterflyScared += OnButterflyScared;   
    }

    private void OnDisable()
    {
        ButterFly.OnButterflyScared -= OnButterflyScared;
    }

    public override int GetProgress()
    {
        // Three of four butterflies gives 75; the result is capped at 100 and truncated to an int.
        float fProgress = (((float)m_Scared) / ((float)this.m_NumberOfButterflies)) * 100f;
        return (int)Mathf.Min(100, fProgress);
    }

    private void OnButterflyScared()
    {
        m_Scared++;
        // Once the mission is completed, further scares only show progress.
        if (m_Scared >= m_NumberOfButterflies && !m_Completed)
        {
            Complete();
        }
        else
        {
            ShowProgress("Scare " + m_NumberOfButterflies.ToString() + " Butterflies (" + GetProgress() + "%)");
        }
    }
}
