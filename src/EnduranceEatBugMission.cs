/*
 * Counts bugs eaten across runs and completes at m_NumberOfBugsToEat. When m_AnyBug is set it
 * counts every bug; otherwise it counts only bugs of m_BugType. The count has no scene reset and
 * is kept in the int slot of Save and Load.
 */
using UnityEngine;

public class EnduranceEatBugMission : BaseMission {
	
	public bool m_AnyBug = false;
	public Bug.FlyType m_BugType;

    public int m_NumberOfBugsToEat;
	int m_BugsCounter;

    void Awake()
    {
        m_Endurance = true;
    }

    public override string GetDisplayName()
    {
        if(m_AnyBug)
        {
            return string.Format("Collect " + m_NumberOfBugsToEat.ToString() + " bugs overall");
        }
        return string.Format("Collect " + m_NumberOfBugsToEat.ToString() + " " + m_BugType.ToString() + " bugs overall");
    }

    public override int GetProgress()
    {
        float Progress = ((float)m_BugsCounter / (float)m_NumberOfBugsToEat) * 100;
        return (int)Mathf.Min(100, Progress);
    }

    public override void Load(int int_var, float float_var)
    {
        m_BugsCounter = int_var;
    }

    public override void Save(out int int_var, out float float_var)
    {
        int_var = m_BugsCounter;
        float_var = 0;
    }

    void OnEnable(){
        Bug.OnBugEaten += new Bug.BugEaten (OnBugEaten);
	}
	
	void OnDisable(){
		Bug.OnBugEaten -= new Bug.BugEaten (OnBugEaten);
	}
	
	/// <summary>
	/// With m_AnyBug set, the type test is skipped. The completion check and progress display run
	/// for every bug eaten, so a bug of another type shows the unchanged percentage. Example: a
	/// target of 20 with 5 counted gives 25.
	/// </summary>
	void OnBugEaten(Bug.FlyType type){
		if(type == m_BugType || m_AnyBug){
			m_BugsCounter++;

        }
        if(m_BugsCounter >= m_NumberOfBugsToEat && !m_Completed)
        {
            Complete();
        }
        else
        {
            if (m_AnyBug)
            {
                ShowProgress("Collect " + m_NumberOfBugsToEat.ToString() + " bugs overall" + " (" + GetProgress() + "%)");
            }
            else
            {
                ShowProgress("Collect " + m_NumberOfBugsToEat.ToString() + " " + m_BugType.ToString() + " bugs overall" + " (" + GetProgress() + "%)");
            }
            
        }
    }
}
