/*
 * Completes the mission when a wing flap and a bubble change both happen between two completed
 * platform jumps. Either order works, because each handler sets its own flag and then checks the
 * other one. Completed jumps and crocodile kicks clear both flags.
 */
using UnityEngine;

public class WingAndBallon1Jump : BaseMission
{
    private bool m_UseBallon = false;
    private bool m_UseWing = false;

    public override string GetDisplayName()
    {
        return string.Format("Use Wings and Ballon in the same jump");
    }

    void OnEnable()
    {
        m_UseWing = false;
        m_UseBallon = false;
        StatsManager.instance.OnJumpCompleted += OnJumpEnded;
        Frog.OnBubbleChanged += OnBubbleChange;
        Frog.OnKickByCroc += HandleOnKickByCroc;
        Frog.OnWingFlap += OnWingFlap;
    }

    void OnDisable()
    {
        StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
        Frog.OnBubbleChanged -= OnBubbleChange;
        Frog.OnKickByCroc -= HandleOnKickByCroc;
        Frog.OnWingFlap -= OnWingFlap;
    }

    void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform)
    {
        m_UseBallon = false;
        m_UseWing = false;
    }

    void HandleOnKickByCroc()
    {
        m_UseBallon = false;
        m_UseWing = false;
    }

    void OnWingFlap()
    {
        m_UseWing = true;

        if (m_UseBallon && !m_Completed)
        {
            Complete();
        }
    }

    /// <summary>
    /// Any bubble change counts, turning off as well as on, so a flap followed by a bubble ending
    /// also completes the mission.
    /// </summary>
    void OnBubbleChange(bool BubbleIsOn)
    {
        m_UseBallon = true;

        if (m_UseWing && !m_Completed)
        {
            Complete();
        }
    }
}
