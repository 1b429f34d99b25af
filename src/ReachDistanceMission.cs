/*
 * Completes once the session's total distance has grown by m_Distance since this component was
 * enabled, and only while the frog is alive. Progress sounds are turned off for this mission.
 */
using UnityEngine;

public class ReachDistanceMission : BaseMission
{
    public float m_Distance;

    private float m_StartingDistance;

    public override string GetDisplayName()
    {
        return string.Format("Reach " + m_Distance.ToString("0.0") + " meters");

    }

    void OnEnable()
    {    
        m_PlayProgressSounds = false;
        m_StartingDistance = StatsManager.instance.m_SessionStats.m_TotalDistance;
    }


    void Update()
    {

        // If the session total drops below the recorded start, the start follows it down, and
        // travel is then measured from the lower value.
        m_StartingDistance = Mathf.Min(m_StartingDistance, StatsManager.instance.m_SessionStats.m_TotalDistance);
        if (((StatsManager.instance.m_SessionStats.m_TotalDistance - m_StartingDistance) >= m_Distance) && !Frog.instance.IsDead() && !m_Completed)
        {
            Complete();
        }
    }


    public override int GetProgress()
    {
        // With a start of 10, a total of 35 and a target of 50, progress is 50.
        float fProgress = ((StatsManager.instance.m_SessionStats.m_TotalDistance - m_StartingDistance) / m_Distance)* 100.0f; ;
        return (int)Mathf.Min(100, fProgress);
    }
}
