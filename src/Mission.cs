/*
 * Defines in-game missions, each a component that listens to frog and bug events while enabled and
 * calls Complete when its condition is met. Complete sets m_Completed and raises the static
 * OnMissionComplete event for listeners. Each subclass subscribes in OnEnable and unsubscribes in
 * OnDisable, and its checks ignore events once the mission is complete, so it completes once. The
 * balloon-distance mission measures from a baseline taken when it is enabled and reports partial
 * progress as a percentage.
 */
using UnityEngine;

public class MyLeaderboards : MySingleton<MyLeaderboards>
{
}

public abstract class BaseMission: MonoBehaviour
{
    public delegate void MissionComplete(BaseMission mission);
    public static event MissionComplete OnMissionComplete;

    public bool m_Completed = false;

    public bool m_Endurance = false;
    public bool m_PlayProgressSounds = true;

    #region Virtual Methods

    //abstract: forces subclasses to implement these methods!!! 
    //they are mandatory not optional
    public abstract string GetDisplayName();
    //=============== needs to be loaded ==============================
    public virtual void Load(int int_var, float float_var) // fixed, can be overrided to load properly, loads mission progress
    {
    }


    //=============== needs to be Saved ==============================
    public virtual void Save(out int int_var, out float float_var) // fixed, can be overrided to save properly
    {
        int_var = 0;
        float_var = 0;
    }
    #endregion

    /// <summary>
    /// Raises the event on every call; the callers in this file check m_Completed first, so each of
    /// them completes only once.
    /// </summary>
    public void Complete()
    {
        m_Completed = true;

        if (OnMissionComplete != null)
        {
            OnMissionComplete(this);
        }
    }


    /// <summary>
    /// The base class reports only all or nothing: 100 when complete, else 0.
    /// </summary>
    public virtual int GetProgress()
    {
        if (m_Completed)
        {
            return 100;
        }
        return 0;
    }

    public virtual void ShowProgress(string text = "nothing")
    {
    }
}


public class CatchABugWhileJumpingSitting : BaseMission
{
    public bool Jumping = false;		// true -> jumping frog,   false -> sitting frog

    public override string GetDisplayName()
    {
        if (Jumping == true)
        {
            return string.Format("Catch a bug while jumping");
        }
        return string.Format("Catch a bug while sitting");
    }

    void OnEnable()
    {
        Bug.OnBugEaten += OnBugEaten;
    }

    void OnDisable()
    {
        Bug.OnBugEaten -= OnBugEaten;
    }

    /// <summary>
    /// Whether the frog is in a jump is read at the moment the bug is eaten.
    /// </summary>
    void OnBugEaten(Bug.FlyType type)
    {
        if (Frog.instance.IsInJump())
        {
            if (Jumping && !m_Completed)
            {
                Complete();
            }
        }
        else
        {
            if (!Jumping && !m_Completed)
            {
                Complete();
            }
        }
    }
}

public class BallonToPlatformLand : BaseMission
{
    public Platform.PlatformType to;
    /// <summary>
    /// Set when the balloon turns on, and cleared by a croc kick or by landing on a platform of
    /// another type; the balloon turning off does not clear it.
    /// </summary>
    bool m_CameFromBallon;

    public override string GetDisplayName()
    {
        return string.Format("Use the balloon to land on a " + to.ToString());
    }

    void OnEnable()
    {
        m_CameFromBallon = false;
        Frog.OnLandOnPlatform += OnLandOnPlatform;
        Frog.OnBubbleChanged += OnBubbleChange;
        Frog.OnKickByCroc += HandleOnKickByCroc;
    }

    void OnDisable()
    {
        Frog.OnLandOnPlatform -= OnLandOnPlatform;
        Frog.OnBubbleChanged -= OnBubbleChange;
        Frog.OnKickByCroc -= HandleOnKickByCroc;
    }

    /// <summary>
    /// Landing on a platform of another type clears the balloon flag; landing on the target type
    /// keeps it, and a finished mission does not complete again.
    /// </summary>
    void OnLandOnPlatform(Platform LandedPlatform)
    {
        if (LandedPlatform.IsOfType(to))
        {
            if (m_CameFromBallon && !m_Completed)
            {
                Complete();
            }
        }
        else
        {
            m_CameFromBallon = false;
        }
    }

    void HandleOnKickByCroc()
    {
        m_CameFromBallon = false;
    }

    void OnBubbleChange(bool BubbleIsOn)
    {
        if (BubbleIsOn == true)
        {
            m_CameFromBallon = true;
        }
    }
}


public class BonusFullHouse : BaseMission
{
    public override string GetDisplayName()
    {
        return string.Format("Get all 4 bonuses charged at the same time");
    }

    void OnEnable()
    {
        //OnBugEaten event
        Bug.OnBugEaten += OnBugEaten;
    }
    void OnDisable()
    {
        Bug.OnBugEaten -= OnBugEaten;
    }

    void OnBugEaten(Bug.FlyType type)
    {
        // All four power-up counts must be above zero at the same moment, and this is checked only
        // when a bug is eaten.
        if
        (
            Frog.instance.GetNumHearts() > 0 &&
            Frog.instance.GetNumWingFlaps() > 0 &&
            Frog.instance.GetNumBubbles() > 0 &&
            Frog.instance.GetNumSeeLineOfSight() > 0 &&
           !m_Completed)
        {
            Complete();
        }
    }
}

public class Catch2BugsSingleJump : BaseMission
{
    public int HowMany = 2;
    /// <summary>
    /// Counter counts bugs eaten since the last jump from a platform; landing, falling in water, a
    /// croc kick or a scene reset clear it along with InJump.
    /// </summary>
    int Counter;
    bool InJump = false;

    public override string GetDisplayName()
    {
        return string.Format("Catch 2 bugs in a single jump");
    }

    void Reset()
    {
        Counter = 0;
        InJump = false;
    }

    void OnEnable()
    {
        Reset();
        Bug.OnBugEaten += OnBugEaten;
        Frog.OnSceneReset += Reset;
        Frog.OnLandOnPlatform += OnJumpEnded;
        Frog.OnLandInWater += OnLandInWater;
        Frog.OnLandOnPlatform += OnLandOnPlatform;
        Frog.OnKickByCroc += HandleOnKickByCroc;
        Frog.OnJumpFromPlatform += OnJumpFromPlatform;
    }

    void OnDisable()
    {
        Bug.OnBugEaten -= OnBugEaten;
        Frog.OnSceneReset -= Reset;
        Frog.OnLandOnPlatform -= OnJumpEnded;
        Frog.OnLandInWater -= OnLandInWater;
        Frog.OnLandOnPlatform -= OnLandOnPlatform;
        Frog.OnKickByCroc -= HandleOnKickByCroc;
        Frog.OnJumpFromPlatform -= OnJumpFromPlatform;
    }

    void OnJumpFromPlatform(Platform p, float f)
    {
        InJump = true;
    }

    void OnLandInWater()
    {
        Counter = 0;
        InJump = false;
    }

    void OnJumpEnded(Platform LandedPlatform)
    {
        Counter = 0;
        InJump = false;
    }

    void OnLandOnPlatform(Platform LandedPlatform)
    {
        Counter = 0;
        InJump = false;
    }

    void HandleOnKickByCroc()
    {
        Counter = 0;
        InJump = false;
    }

    void OnBugEaten(Bug.FlyType type)
    {
        if (InJump)
        {
            Counter++;
            // Compared with ==, so completion happens on the bug that reaches HowMany.
            if (Counter == HowMany && !m_Completed)
            {
                Complete();
            }
        }
    }
}

public class BallonFlyDistance : BaseMission
{
    public float m_DistanceToFly;
    /// <summary>
    /// Balloon distance already flown this session when the mission was enabled, so only distance
    /// after that point counts.
    /// </summary>
    float m_TotalFlyWhenEnbaled;

    public override string GetDisplayName()
    {
        return string.Format("Use the balloon to fly for " + m_DistanceToFly.ToString("0.0") + " meters in a single run");
    }

    void Update()
    {
        if (!m_Completed &&
            ((StatsManager.instance.GetProgressWithBalloonThisSession() - m_TotalFlyWhenEnbaled) >= m_DistanceToFly) &&
            !Frog.instance.IsDead())
        {
            Complete();
        }
    }

    public override int GetProgress()
    {
        if (m_Completed)
        {
            return 100;
        }
        else
        {
            // With m_DistanceToFly 50 and 25 metres flown since enabling, the ratio is 50; values
            // above 100 are capped.
            float current = StatsManager.instance.GetProgressWithBalloonThisSession() - m_TotalFlyWhenEnbaled;

            float ratio = (current / m_DistanceToFly) * 100;

            return (int)Mathf.Min(100, ratio);
        }
    }

    /// <summary>
    /// Progress sounds are turned off for this mission, and the baseline is captured each time it
    /// is enabled.
    /// </summary>
    void OnEnable()
    {
        m_PlayProgressSounds = false;
        m_TotalFlyWhenEnbaled = StatsManager.instance.GetProgressWithBalloonThisSession();
    }
}

public class BreakDistanceHighScore : BaseMission
{
    public override string GetDisplayName()
    {
        return string.Format("Break your current High Score Distance");
    }

    void Update()
    {
        // Compares the session distance against the all-time best, which does not include the
        // current run yet.
        if (!m_Completed && (StatsManager.instance.m_SessionStats.m_TotalDistance > StatsManager.instance.m_AllTimeStats.m_BestDistance))
        {
            Complete();
        }
    }
}
