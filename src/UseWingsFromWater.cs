/*
 * Counts wing flaps made after a water landing and completes the mission once m_NeededWingFlap of
 * them happen before the next completed platform jump. A completed jump clears both the water flag
 * and the count, while a scene reset clears only the count.
 */
using UnityEngine;

public class UseWingsFromWater : BaseMission
{
    private int m_WingCounter = 0;
    public int m_NeededWingFlap = 1;

    private bool m_InWater = false;

    public override string GetDisplayName()
    {
        switch (m_NeededWingFlap) {
            case 0: return "Wallack";
            case 1: return "Use the wings from the water";
            case 2: return "Use the wings from the water twice in a row";
            default: return "Use the wings from the water " + m_NeededWingFlap + " times in a row";
        }
    }

    void Reset()
    {
        m_WingCounter = 0;
    }

    void OnEnable()
    {
        Reset();
        StatsManager.instance.OnJumpCompleted += OnJumpEnded;
        Frog.OnLandInWater += OnLandInWater;
        Frog.OnWingFlap += OnWingFlap;
        Frog.OnSceneReset += Reset;
    }

    void OnDisable()
    {
        StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
        Frog.OnLandInWater -= OnLandInWater;
        Frog.OnWingFlap -= OnWingFlap;
        Frog.OnSceneReset -= Reset;
    }

    void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform)
    {

        m_InWater = false;
        m_WingCounter = 0;
    }

    void HandleOnKickByCroc()
    {
        m_InWater = false;
        m_WingCounter = 0;
    }

    /// <summary>
    /// The water flag stays set through successive flaps, so with m_NeededWingFlap at 2, two flaps
    /// after one water landing complete the mission.
    /// </summary>
    void OnWingFlap()
    {
        if (m_InWater)
        {
            m_WingCounter++;

            if (m_WingCounter >= m_NeededWingFlap && !m_Completed) {
                Complete();
            }

            else
            {
                ShowProgress("Use the wings from the water " + m_NeededWingFlap + " times in a row (" + GetProgress() + "%)");
            }
        }
    }

    void OnLandInWater()
    {
        m_InWater = true;
    }

    /// <summary>
    /// Returns 100 once completed, whatever the counter later holds; otherwise the percentage is
    /// capped at 100, so 1 of 3 gives 33.
    /// </summary>
    public override int GetProgress()
    {
        if (m_Completed)
        {
            return 100;
        }

        float val = ((float)m_WingCounter / (float)m_NeededWingFlap) * 100;

        return (int)Mathf.Min(100, val);
    }

}
