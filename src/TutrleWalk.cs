/*
 * Completes the mission when a turtle-walk event arrives while the frog's last completed jump
 * ended on a turtle platform; a completed jump to any other platform clears that flag.
 */
using UnityEngine;

public class TutrleWalk : BaseMission
{
    private bool OnTurtle = false;

    public override string GetDisplayName()
    {
        return string.Format("Stand on the turtle while he is moving");
    }

    void OnEnable()
    {
        StatsManager.instance.OnJumpCompleted += OnJumpEnded;
        Turtle.OnTurtleWalk += OnTurtleWalk;
    }

    void OnDisable()
    {
        StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
        Turtle.OnTurtleWalk -= OnTurtleWalk;
    }

    /// <summary>
    /// Water landings raise no completed jump, so they leave the flag as it was.
    /// </summary>
    void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform)
    {
        if (LandedPlatform.IsOfType(Platform.PlatformType.Turtle))
        {
            OnTurtle = true;
        }

        else
        {
            OnTurtle = false;
        }
    }

    void OnTurtleWalk()
    {
        if (OnTurtle && !m_Completed)
        {
            Complete();
        }
    }
}
