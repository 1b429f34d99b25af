/*
 * Counts Frog.OnWingFlap events in one run and completes at m_NumberOfTimesTOFlap. The count is
 * zeroed on enable and on each scene reset, and each flap short of the target shows the
 * percentage.
 */
using UnityEngine;

public class FlapWingsXTimes : BaseMission {

	public int m_NumberOfTimesTOFlap;
	int m_FlapCounter;

    public override string GetDisplayName()
    {
        return string.Format("Flap Wings " + m_NumberOfTimesTOFlap.ToString() + " times in a single run");
    }

    public void Reset(){
		m_FlapCounter = 0;
	}
	
	void OnEnable(){
        Reset();
		Frog.OnWingFlap += new Frog.WingFlapped (OnWingFlap);
		Frog.OnSceneReset += Reset;
	}
	
	void OnDisable(){
		Frog.OnWingFlap -= new Frog.WingFlapped (OnWingFlap);
		Frog.OnSceneReset -= Reset;

	}

	void OnWingFlap(){
		m_FlapCounter++;
		if(m_FlapCounter >= m_NumberOfTimesTOFlap && !m_Completed){
			Complete();
		}else{
            ShowProgress("Flap Wings " + m_NumberOfTimesTOFlap.ToString() + " times in a single run" + " (" + GetProgress() + "%)");
        }
    }

    public override int GetProgress()
    {
        // Example: 8 of 10 flaps gives 80. Flaps after completion still show progress, capped at
        // 100.
        float Progress = ((float)m_FlapCounter / (float)m_NumberOfTimesTOFlap) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
