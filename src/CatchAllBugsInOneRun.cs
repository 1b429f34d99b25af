/*
 * Tracks which of four bug types have been eaten since the last scene reset, and completes the
 * mission once all four are caught in one run. Bug.OnBugEaten sets the flag for that type and
 * shows progress, then the all-flags check runs. Frog.OnSceneReset clears the flags, so each run
 * starts empty. GetProgress counts the set flags against m_TotalBugs.
 */
using UnityEngine;

public class CatchAllBugsInOneRun : BaseMission
{
    bool m_DragonFlyEaten;
    bool m_FireFlyEaten;
    bool m_FlyEaten;
    bool m_LadyBugEaten;
    /// <summary>
    /// Used only as the divisor in GetProgress. The four flags and the completion check are fixed,
    /// so changing this value changes the percentage but not when the mission completes.
    /// </summary>
    public int m_TotalBugs = 4;

    public override string GetDisplayName()
    {
        return string.Format("Catch all 4 bug types in single run");
    }

    public void Reset()
    {
        m_DragonFlyEaten = false;
        m_FireFlyEaten = false;
        m_FlyEaten = false;
        m_LadyBugEaten = false;
    }

    void OnEnable()
    {
        Reset();
        Bug.OnBugEaten += new Bug.BugEaten(OnBugEaten);
        Frog.OnSceneReset += Reset;
    }

    void OnDisable()
    {
        Bug.OnBugEaten -= new Bug.BugEaten(OnBugEaten);
        Frog.OnSceneReset -= Reset;

    }

    /// <summary>
    /// Eating a type a second time leaves its flag true, so progress rises only on a new type.
    /// Progress is shown before the completion check, so the fourth type shows 100% and then
    /// completes.
    /// </summary>
    void OnBugEaten(Bug.FlyType type)
    {
        switch (type)
        {
            case Bug.FlyType.DragonFly:
                m_DragonFlyEaten = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
            case Bug.FlyType.FireFly:
                m_FireFlyEaten = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
            case Bug.FlyType.Fly:
                m_FlyEaten = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
            case Bug.FlyType.LadyBug:
                m_LadyBugEaten = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
        }

        if (m_DragonFlyEaten && m_FireFlyEaten && m_FlyEaten && m_LadyBugEaten && !m_Completed)
        {
            Complete();
        }
    }

    public override int GetProgress()
    {
        int BugCounter = 0;

        if (m_DragonFlyEaten)
        {
            BugCounter++;
        }
        if (m_FireFlyEaten)
        {
            BugCounter++;
        }
        if (m_FlyEaten)
        {
            BugCounter++;
        }
        if (m_LadyBugEaten)
        {
            BugCounter++;
        }

        // Example: three types eaten gives 3 / 4 * 100 = 75.
        float Progress = ((float)BugCounter / (float)m_TotalBugs) * 100;

        return (int)Mathf.Min(100, Progress);
    }
}
