/*
 * Counts every bug eaten in one run, whatever its type, and completes at m_Bugs. The count is
 * zeroed on enable and on each scene reset.
 */
using UnityEngine;

public class CollectTotalBugsMission : BaseMission {

	public int m_Bugs;
	int m_BugsEaten;

    public override string GetDisplayName()
    {
        // A target of one reads as catching any bug; larger targets mention the single run.
        if (m_Bugs == 1)
        {
            return string.Format("Catch any bug");
        }
        return string.Format("Catch " + m_Bugs.ToString() + " bugs in a single run");
    }

	public void Reset(){
		m_BugsEaten = 0;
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
	
	void OnBugEaten (Bug.FlyType type) {
		m_BugsEaten++;
		if(m_BugsEaten >= m_Bugs && !m_Completed){
			Complete();
		}else{
            ShowProgress("Catch " + m_Bugs.ToString() + " bugs in a single run" + " (" + GetProgress() + "%)");
        }
    }

    public override int GetProgress()
    {
        // Example: 7 of 10 bugs gives 70.
        float Progress = ((float)m_BugsEaten / (float)m_Bugs) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
