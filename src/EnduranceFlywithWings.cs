/*
 * Measures wing flight as the rise in StatsManager's wings progress since a baseline, adds it to a
 * total saved from earlier sessions, and completes once the sum reaches m_DistanceToFly. OnEnable
 * sets the baseline, Update grows the session distance while the frog is alive, and Save folds
 * that distance into the total kept in the float slot.
 */
using UnityEngine;

public class EnduranceFlywithWings : BaseMission {
	
	public float m_DistanceToFly = 0;
	float m_TotalDistanceFlown;
	float m_TotalDistanceFlownThisSession;
	float m_StartingDistance;

    public override string GetDisplayName()
    {
        return string.Format("Use wings to fly for " + m_DistanceToFly.ToString("0.0") + " meters");
    }

    void Awake()
    {
        m_PlayProgressSounds = false;
        m_Endurance = true;
    }

	void Update () {

		if(!Frog.instance.IsDead()){
			// Max keeps the session distance from falling if the stat drops below an earlier
			// reading. Example: baseline 10 and stat 25 give 15; with 30 saved, the sum of 45
			// meets a target of 40.
			m_TotalDistanceFlownThisSession = Mathf.Max(m_TotalDistanceFlownThisSession,
			                                                StatsManager.instance.GetProgressWithWingsThisSession() - m_StartingDistance);

			if(!m_Completed && m_TotalDistanceFlownThisSession + m_TotalDistanceFlown >= m_DistanceToFly){
				Complete();
			}
		}
	}
	
	void OnEnable(){
		m_StartingDistance = StatsManager.instance.GetProgressWithWingsThisSession();

	}

    public override int GetProgress()
    {
        float Progress = ((m_TotalDistanceFlown + m_TotalDistanceFlownThisSession) / m_DistanceToFly) * 100;

        return (int)Mathf.Min(100, Progress);
    }

    public override void Load(int int_var, float float_var)
    {
        m_TotalDistanceFlown = float_var;
    }

    public override void Save(out int int_var, out float float_var)
    {
        // Folds the session distance into the saved total and zeroes it, and moves the baseline to
        // the distance flown so far, so neither Update nor the next Save adds it twice.
        m_TotalDistanceFlown += m_TotalDistanceFlownThisSession;
        m_TotalDistanceFlownThisSession = 0;
        m_StartingDistance = StatsManager.instance.GetProgressWithWingsThisSession();

        int_var = 0;
        float_var = m_TotalDistanceFlown;
    }
}
