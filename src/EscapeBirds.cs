/*
 * Counts Owl.OnEscapedOwl events in one run and completes at m_NumberOfBirds, showing the
 * percentage for each escape short of the target. The count is zeroed on enable and on each
 * Frog.OnSceneReset.
 */
using UnityEngine;

public class EscapeBirds : BaseMission {
	
	public int m_NumberOfBirds;
	int m_BirdCounter;

    public override string GetDisplayName()
    {
        return string.Format("Escape " + m_NumberOfBirds.ToString() + " Birds in a single run");
    }

    void Reset(){
		m_BirdCounter = 0;
	}
	
	void OnEnable(){
        Reset();
		Frog.OnSceneReset += Reset;
		Owl.OnEscapedOwl += new Owl.EscapedOwl(OnEscapedOwl);
	}
	
	void OnDisable(){
		Frog.OnSceneReset -= Reset;
		Owl.OnEscapedOwl -= new Owl.EscapedOwl(OnEscapedOwl);
	}

	void OnEscapedOwl ()
	{
		m_BirdCounter++;
		if(m_BirdCounter >= m_NumberOfBirds && !m_Completed){
			Complete();
		}else{
            ShowProgress("Escape " + m_NumberOfBirds.ToString() + " Birds in a single run" + " (" + GetProgress() + "%)");
        }
	}

    public override int GetProgress()
    {
        // Example: 3 of 4 escapes gives 75. Once past the target, the value stays at 100.
        float Progress = ((float)m_BirdCounter / (float)m_NumberOfBirds) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
