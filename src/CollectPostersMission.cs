/*
 * Counts posters taken in one run through Poster.OnTakePoster and completes at m_Posters. Reset
 * runs on enable and on each Frog.OnSceneReset, so the count starts at zero for every run.
 */
using UnityEngine;

public class CollectPostersMission : BaseMission {

	public int m_Posters;
	int m_PostersCollected = 0;

    public override string GetDisplayName()
    {
        return string.Format("Collect " + m_Posters.ToString() + " posters in a single run");
    }
	
	void OnEnable(){
        Reset();
        Poster.OnTakePoster += OnPosterTaken;
		Frog.OnSceneReset += Reset;
	}
	
	void OnDisable(){
		Poster.OnTakePoster -= OnPosterTaken;
		Frog.OnSceneReset -= Reset;
	}

	
	public void Reset(){
		m_PostersCollected = 0;
	}
	
	void OnPosterTaken () {
		m_PostersCollected++;
        // Each poster either completes the mission or shows the updated percentage. Once the
        // mission is completed, later posters only show progress.
        if (m_PostersCollected >= m_Posters && !m_Completed)
        {
            Complete();
        }
        else
        {
            ShowProgress("Collect " + m_Posters.ToString() + " posters in a single run" + " (" + GetProgress() + "%)");
        }
    }

    public override int GetProgress()
    {
        float Progress = ((float)m_PostersCollected / (float)m_Posters) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
