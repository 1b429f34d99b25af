/*
 * Counts bugs eaten while Frog.instance.m_GoldenWings is true and completes at
 * m_NumberOfBugsToEat. The count resets on each scene reset, so it covers a single run.
 */
using UnityEngine;

public class CatchBugsWhileGolden : BaseMission {

    public int m_NumberOfBugsToEat;
    int m_BugsCounter;

    public override string GetDisplayName()
    {
        return string.Format("Catch " + m_NumberOfBugsToEat.ToString() + " bugs, while using Golden Wings,in a single run");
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
		// Bugs eaten without golden wings are ignored and show no progress. After completion,
		// further bugs fall into the else branch, where the cap in GetProgress keeps the shown
		// value at 100.
		if(Frog.instance.m_GoldenWings){
			m_BugsCounter++;
			if(m_BugsCounter >= m_NumberOfBugsToEat && !m_Completed){
				Complete();
			}else{
                ShowProgress("Catch " + m_NumberOfBugsToEat.ToString() + " bugs, while using Golden Wings,in a single run" + " (" + GetProgress() + "%)");
            }
        }
	}

    public override int GetProgress()
    {
        float Progress = ((float)m_BugsCounter / (float)m_NumberOfBugsToEat) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
