/*
 * Measures distance played as the rise in StatsManager's session total distance since a baseline,
 * adds it to the total saved earlier, and completes at m_DistanceToPlay. OnEnable takes the
 * baseline, Update tracks the session distance while the frog is alive, and Save folds that
 * distance into the float slot.
 */
using UnityEngine;

public class EnduranceTotalDistancePlayed : BaseMission {
	
	public float m_DistanceToPlay = 0;
	float m_TotalDistancePlayed;
	float m_TotalDistancePlayedThisSession;
	float m_StartingDistance;

    public override string GetDisplayName()
    {
        return string.Format("Play Total of " + m_DistanceToPlay.ToString("0.0") + " meters");
    }

    void Awake()
    {
        m_Endurance = true;
    }

    void OnEnable(){
        m_PlayProgressSounds = false;
        m_StartingDistance = StatsManager.instance.m_SessionStats.m_TotalDistance;

    }

    void Update () {
		if(!Frog.instance.IsDead()){
			// If the session total falls below the baseline, the baseline drops with it, so the
			// difference cannot go negative; Max then keeps the largest difference seen. Example:
			// baseline 100 and total 130 give 30; with 500 saved, a target of 600 shows 88%.
			m_StartingDistance = Mathf.Min(m_StartingDistance, StatsManager.instance.m_SessionStats.m_TotalDistance);
			m_TotalDistancePlayedThisSession = Mathf.Max(m_TotalDistancePlayedThisSession, StatsManager.instance.m_SessionStats.m_TotalDistance - m_StartingDistance);
			
			if(!m_Completed && m_TotalDistancePlayedThisSession + m_TotalDistancePlayed >= m_DistanceToPlay){
				Complete();
			}
		}
	}

    public override int GetProgress()
    {
        float Progress = ((m_TotalDistancePlayed + m_TotalDistancePlayedThisSession) / m_DistanceToPlay) * 100;

        return (int)Mathf.Min(100, Progress);
    }

    public override void Load(int int_var, float float_var)
    {
        m_TotalDistancePlayed = float_var;
    }

    public override void Save(out int int_var, out float float_var)
    {
        m_TotalDistancePlayed += m_TotalDistancePlayedThisSession;
        m_TotalDistancePlayedThisSession = 0;
        // After folding, the baseline is the session distance so far (zero once a run is over),
        // so Update counts only the distance played after this save.
        m_StartingDistance = StatsManager.instance.m_SessionStats.m_TotalDistance;

        int_var = 0;
        float_var = m_TotalDistancePlayed;
    }
}
