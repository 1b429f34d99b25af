/*
 * Counts landings on platforms of m_PlatformType across runs and completes at m_NumberOfTimes,
 * keeping the count in the int slot of Save and Load. There is no scene reset, so landings from
 * every run add up.
 */
using UnityEngine;

public class EnduranceLandOnPlatformXTimes : BaseMission {

    public int m_NumberOfTimes;
    public Platform.PlatformType m_PlatformType;
    int m_Counter = 0;

    public override string GetDisplayName()
    {
        return string.Format("Land on a " + m_PlatformType.ToString() + " Platform " + m_NumberOfTimes.ToString() + " times");
    }

    void Awake()
    {
        m_Endurance = true;
    }

    public override int GetProgress()
    {
        float Progress = ((float)m_Counter / (float)m_NumberOfTimes) * 100;
        return (int)Mathf.Min(100, Progress);
    }

    public override void Load(int int_var, float float_var)
    {
        m_Counter = int_var;
    }

    public override void Save(out int int_var, out float float_var)
    {
        int_var = m_Counter;
        float_var = 0;
    }

    void OnEnable()
    {
        Frog.OnLandOnPlatform += new Frog.LandOnPlatform(OnLandOnPlatform);
    }

    void OnDisable()
    {
        Frog.OnLandOnPlatform -= new Frog.LandOnPlatform(OnLandOnPlatform);
    }

    void OnLandOnPlatform(Platform LandedPlatform)
    {
        // Landing again on the platform stored as Frog.instance.m_PrevPlatform is not counted, so
        // only a move to a different platform of the type adds one. Platform.IsOfType decides
        // whether the type matches.
        if(LandedPlatform != Frog.instance.m_PrevPlatform && LandedPlatform.IsOfType(m_PlatformType))
        {
            m_Counter++;

            if (m_Counter >= m_NumberOfTimes && !m_Completed)
            {
                Complete();
            }
            else
            {
                ShowProgress("Land on a " + m_PlatformType.ToString() + " Platform " + m_NumberOfTimes.ToString() + " times" 
                    + " (" + GetProgress() + "%)");
            }
        }
    }
}
