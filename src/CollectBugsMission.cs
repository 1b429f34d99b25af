/*
 * Counts bugs of the configured m_BugType eaten in one run and completes when the count reaches
 * m_NumberOfBugsToEat. Frog.OnSceneReset zeroes the count between runs.
 */
using UnityEngine;

public class CollectBugsMission : BaseMission {

	public Bug.FlyType m_BugType;
	public int m_NumberOfBugsToEat;
	int m_BugsCounter;

    public override string GetDisplayName()
    {
        // A target of one gets the singular wording, without the single-run note.
        if (m_NumberOfBugsToEat == 1)
        {
            return string.Format("Catch a " + m_BugType.ToString());
        }
        return string.Format("Catch " + m_NumberOfBugsToEat.ToString() + " " + m_BugType.ToString() + " in a single run");
    }

    public void Reset(){
		m_BugsCounter = 0;
	}
	
	void OnEnable(){
        Reset();
        Bug.OnBugEaten += new Bug.BugEaten (OnBugEaten);
		Frog.OnSceneReset += Reset;
	}
	
	void OnDisable(){
		Bug.OnBugEaten -= new Bug.BugEaten (OnBugEaten);
		Frog.OnSceneReset -= Reset;
	}
	
	void OnBugEaten(Bug.FlyType type){
		if(type == m_BugType){
			m_BugsCounter++;
			if(m_BugsCounter >= m_NumberOfBugsToEat && !m_Completed){
				Complete();
			}else{
                ShowProgress("Catch " + m_NumberOfBugsToEat.ToString() + " " + m_BugType.ToString() + " in a single run" + " (" + GetProgress() + "%)");
			}
		}
	}

    public override int GetProgress()
    {
        // Example: 2 of 3 eaten gives 66.67, which the cast turns into 66. Counts past the target
        // are capped at 100.
        float Progress = ((float)m_BugsCounter / (float)m_NumberOfBugsToEat) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
