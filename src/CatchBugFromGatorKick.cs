/*
 * Completes when a bug is eaten between a crocodile kick and the frog's next platform landing,
 * wing flap or bubble change. A kick arms m_GatorKick, each of those three events disarms it, and
 * OnBugEaten checks it.
 */
using UnityEngine;

public class CatchBugFromGatorKick : BaseMission {

    /// <summary>
    /// Only a kick sets this flag. Apart from the three disarming events, only OnEnable clears it,
    /// because this class has no scene-reset handler.
    /// </summary>
    bool m_GatorKick;

    public override string GetDisplayName()
    {
        return string.Format("Catch a bug right after being saved by the crocodile");
    }

    void OnEnable()
    {
        m_GatorKick = false;
        Bug.OnBugEaten += new Bug.BugEaten(OnBugEaten);
        Frog.OnKickByCroc += new Frog.KickByCroc(HandleOnKickByCroc);
        Frog.OnLandOnPlatform += new Frog.LandOnPlatform(OnJumpEnded); 
        Frog.OnBubbleChanged += new Frog.BubbleChanged(OnBubbleChange);
        Frog.OnWingFlap += new Frog.WingFlapped(OnWingFlap);
    }

    void OnDisable()
    {
        Bug.OnBugEaten -= new Bug.BugEaten(OnBugEaten);
        Frog.OnKickByCroc -= new Frog.KickByCroc(HandleOnKickByCroc);
        Frog.OnLandOnPlatform -= new Frog.LandOnPlatform(OnJumpEnded); 
        Frog.OnBubbleChanged -= new Frog.BubbleChanged(OnBubbleChange);
        Frog.OnWingFlap -= new Frog.WingFlapped(OnWingFlap);
    }

    void HandleOnKickByCroc()
    {
        m_GatorKick = true;
    }

    void OnJumpEnded(Platform LandedPlatform)
    {
        m_GatorKick = false;
    }

    void OnBugEaten(Bug.FlyType type)
    {
        if (m_GatorKick && !m_Completed)
        {
            Complete();
        }
    }

    void OnWingFlap()
    {
        m_GatorKick = false;
    }

    /// <summary>
    /// Both bubble states disarm the flag, whether the bubble turns on or off.
    /// </summary>
    void OnBubbleChange(bool BubbleIsOn)
    {
        m_GatorKick = false;
    }

}
