/*
 * Counts each ButterFly.OnButterflyScared event across runs and completes at
 * m_ScaredButterfliesNeeded. The count has no scene reset and is kept in the int slot of Save and
 * Load.
 */
using UnityEngine;

public class EnduranceScareButterflies : BaseMission {
	
	public int m_ScaredButterfliesNeeded = 0;
	int m_Scared = 0;

    public override string GetDisplayName()
    {
        return string.Format("Scare " + m_ScaredButterfliesNeeded.ToString() + " Butterflies");
    }

    public override int GetProgress()
    {
        // Example: 15 of 60 scared gives 25. Counts past the target stay at 100.
        float Progress = ((float)m_Scared / (float)m_ScaredButterfliesNeeded) * 100;
        return (int)Mathf.Min(100, Progress);
    }

    void Awake()
    {
        m_Endurance = true;
    }

    void OnEnable(){
        ButterFly.OnButterflyScared += new ButterFly.ButterflyScared (OnButterflyScared);
	}
	
	void OnDisable(){
		ButterFly.OnButterflyScared -= new ButterFly.ButterflyScared (OnButterflyScared);
	}
	
	void OnButterflyScared(){
		m_Scared++;
		if(m_Scared >= m_ScaredButterfliesNeeded && !m_Completed){
            Complete();
        }else{
            ShowProgress("Scare " + m_ScaredButterfliesNeeded.ToString() + " Butterflies" + " (" + GetProgress() + "%)");
        }
    }
    /// <summary>
    /// Load overwrites the live count, so calling it after events have been counted replaces them
    /// with the saved value.
    /// </summary>
    public override void Load(int int_var, float float_var)
    {
        m_Scared = int_var;
    }

    public override void Save(out int int_var, out float float_var)
    {
        int_var = m_Scared;
        float_var = 0;
    }
}
