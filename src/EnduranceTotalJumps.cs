/*
 * Counts every jump that StatsManager reports as completed, across runs, and completes at
 * m_NumberOfJumps. The jump distance and platforms passed with the event are not used. The count
 * is kept in the int slot of Save and Load.
 */
using UnityEngine;

public class EnduranceTotalJumps : BaseMission {

	public int m_NumberOfJumps;
	int m_JumpCounter;

    public override string GetDisplayName()
    {
        return string.Format("Complete " + m_NumberOfJumps.ToString() + " Succesul jumps");
    }

    void Awake()
    {
        m_Endurance = true;
    }

    public override int GetProgress()
    {
        float Progress = ((float)m_JumpCounter / (float)m_NumberOfJumps) * 100;
        return (int)Mathf.Min(100, Progress);
    }

    public override void Load(int int_var, float float_var)
    {
        m_JumpCounter = int_var;
    }

    public override void Save(out int int_var, out float float_var)
    {
        int_var = m_JumpCounter;
        float_var = 0;
    }

    void OnEnable(){
        // This event belongs to the StatsManager.instance object, so that instance must exist
        // whenever this component is enabled or disabled.
        StatsManager.instance.OnJumpCompleted += new StatsManager.JumpCompleted (OnJumpEnded);
	}
	
	void OnDisable(){
		StatsManager.instance.OnJumpCompleted -= new StatsManager.JumpCompleted(OnJumpEnded);
	}

	void OnJumpEnded (float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform)
    {
        m_JumpCounter++;
        if (m_JumpCounter >= m_NumberOfJumps && !m_Completed)
        {
            Complete();
        }
        else
        {
            ShowProgress("Complete " + m_NumberOfJumps.ToString() + " Succesul jumps" + " (" + GetProgress() + "%)");
        }
    }
}
