/*
 * Counts Blimp.OnEscapeBlimp events in one run and completes at m_TargetEscapes, showing the
 * percentage for each escape short of the target. Reset zeroes the count on enable and on each
 * Frog.OnSceneReset.
 */
using UnityEngine;

public class EscapeFromBlimpMission : BaseMission {

	public int m_TargetEscapes;
	int m_CurEscapes;

    public override string GetDisplayName()
    {
        return string.Format("Escape " + m_TargetEscapes.ToString() + " Blimps in a single run");
    }

    void Reset(){
		m_CurEscapes = 0;
	}
	
	void OnEnable(){
        Reset();
		Frog.OnSceneReset += Reset;
		Blimp.OnEscapeBlimp += new Blimp.EscapedBlimp(HandleOnEscapeBlimp);
	}

	void HandleOnEscapeBlimp ()
	{
		m_CurEscapes++;
		if(m_CurEscapes >= m_TargetEscapes && !m_Completed){
			Complete();
		}else{
            ShowProgress("Escape " + m_TargetEscapes.ToString() + " Blimps in a single run" + " (" + GetProgress() + "%)");
        }
    }
	
	void OnDisable(){
		Frog.OnSceneReset -= Reset;
		Blimp.OnEscapeBlimp -= new Blimp.EscapedBlimp(HandleOnEscapeBlimp);
    }

    public override int GetProgress()
    {
        // Example: 1 of 3 escapes gives 33.33, which the cast turns into 33.
        float Progress = ((float)m_CurEscapes / (float)m_TargetEscapes) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
