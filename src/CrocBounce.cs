/*
 * Counts Frog.OnKickByCroc events within one run and completes at m_NumberOfCrocSaves. Each kick
 * counts at once, with no landing required. Frog.OnSceneReset zeroes the count.
 */
using UnityEngine;

public class CrocBounce : BaseMission {
	
	public int m_NumberOfCrocSaves;
	int m_CrocCounter;

    public override string GetDisplayName()
    {
        // A target of one gets the singular wording.
        if (m_NumberOfCrocSaves == 1)
        {
            return string.Format("Get bounced by the Hippo");
        }
        return string.Format("Hippo bounce " + m_NumberOfCrocSaves.ToString() + " Times in a single run");
    }
	
	void Reset(){
		m_CrocCounter = 0;
	}
	
	void OnEnable(){
        Reset();
		Frog.OnSceneReset += Reset;
		Frog.OnKickByCroc += new Frog.KickByCroc(HandleOnKickByCroc);
	}
	
	void OnDisable(){
		Frog.OnSceneReset -= Reset;
		Frog.OnKickByCroc -= new Frog.KickByCroc(HandleOnKickByCroc);

    }

	void HandleOnKickByCroc(){
		m_CrocCounter++;
		if(m_CrocCounter >= m_NumberOfCrocSaves && !m_Completed){
			Complete();
		}else{
            ShowProgress("Hippo bounce " + m_NumberOfCrocSaves.ToString() + " Times in a single run" + " (" + GetProgress() + "%)");
        }
	}

    public override int GetProgress()
    {
        // Example: 2 of 5 kicks gives 40.
        float Progress = ((float)m_CrocCounter / (float)m_NumberOfCrocSaves) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
