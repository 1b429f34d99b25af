/*
 * Counts posters taken across runs and completes at m_Posters. There is no scene-reset handler, so
 * the count keeps growing from run to run and is carried between sessions through Save and Load.
 */
using UnityEngine;

public class EnduranceCollectPosters : BaseMission {
	
	public int m_Posters;
	int m_PostersCollected = 0;

    public override string GetDisplayName()
    {
        return string.Format("Collect " + m_Posters.ToString() + " posters");
    }

    void Awake()
    {
        m_Endurance = true;
    }

    void OnEnable(){
        Poster.OnTakePoster += OnPosterTaken;
	}
	
	void OnDisable(){
		Poster.OnTakePoster -= OnPosterTaken;
	}

	void OnPosterTaken () {
		m_PostersCollected++;
		if(m_PostersCollected >= m_Posters && !m_Completed){
			Complete();
		}else{
            ShowProgress("Collect " + m_Posters.ToString() + " posters" + " (" + GetProgress() + "%)");
        }
    }

    public override int GetProgress()
    {
        float Progress = ((float)m_PostersCollected / (float)m_Posters) * 100;
        return (int)Mathf.Min(100, Progress);
    }

    /// <summary>
    /// Load replaces the count with the saved int. The float slot is unused here, and Save writes 0
    /// into it.
    /// </summary>
    public override void Load(int int_var, float float_var)
    {
        m_PostersCollected = int_var;
    }

    public override void Save(out int int_var, out float float_var)
    {
        int_var = m_PostersCollected;
        float_var = 0;
    }
}
