/*
 * Completes when a bug is eaten while the frog's bubble is on. Frog.OnBubbleChanged is mirrored
 * into m_InBallon, which is checked on each Bug.OnBugEaten.
 */
using UnityEngine;

public class CatchBugWhileBallon : BaseMission {

    bool m_InBallon;

    public override string GetDisplayName()
    {
        return string.Format("Catch a bug while using the balloon");
    }

	void OnEnable()
    {
        // The flag starts off until a bubble event arrives, so a bubble that is already on at
        // enable time is not seen.
        m_InBallon = false;
        Frog.OnBubbleChanged += new Frog.BubbleChanged(OnBubbleChange);
        Bug.OnBugEaten += new Bug.BugEaten(OnBugEaten);
    }

    void OnDisable()
    {
        Frog.OnBubbleChanged -= new Frog.BubbleChanged(OnBubbleChange);
        Bug.OnBugEaten -= new Bug.BugEaten(OnBugEaten);
    }

    void OnBubbleChange(bool BubbleIsOn)
    {
        if (BubbleIsOn)
        {
            m_InBallon = true;
        }
        else
        {
            m_InBallon = false;
        }
    }

    void OnBugEaten(Bug.FlyType type)
    {
        if(m_InBallon && !m_Completed) { Complete(); }
    }
}
