using UnityEngine;

/// <summary>
/// Tracks which of the four bug types were eaten in the current run; the flags clear on enable and
/// on every scene reset.
/// </summary>
public class CatchAllBugsInOneRun : BaseMission
{
    bool m_BugType2;
    bool m_BugType3;
    bool m_BugType4;
    bool m_BugType5;
    public int m_TotalBugs = 4;

    public override string GetDisplayName()
    {
        return string.Format("Catch all 4 bug types in single run");
    }

    public void Reset()
    {
        m_BugType2 = false;
        m_BugType3 = false;
        m_BugType4 = false;
        m_BugType5 = false;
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

    void OnBugEaten(Bug.FlyType type)
    {
        switch (type)
        {
            case Bug.FlyType.DragonFly:
                m_BugType2 = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
            case Bug.FlyType.FireFly:
                m_BugType3 = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
            case Bug.FlyType.Fly:
                m_BugType4 = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
            case Bug.FlyType.LadyBug:
                m_BugType5 = true;
                ShowProgress("Catch all 4 bug types in single run" + " (" + GetProgress() + "%)");
                break;
        }

        // Checked after every bug so completion fires once, on the first bug that fills the last
        // missing type.
        if (m_BugType2 && m_BugType3 && m_BugType4 && m_BugType5 && !m_Completed)
        {
            Complete();
        }
    }

    public override int GetProgress()
    {
        int BugCounter = 0;

        if (m_BugType2)
        {
            BugCounter++;
        }
        if (m_BugType3)
        {
            BugCounter++;
        }
        if (m_BugType4)
        {
            BugCounter++;
        }
        if (m_BugType5)
        {
            BugCounter++;
        }

        // Each type adds a quarter, so three of four types gives (3 / 4) * 100 = 75.
        float Progress = ((float)BugCounter / (float)m_TotalBugs) * 100;

        return (int)Mathf.Min(100, Progress);
    }
}
