/*
 * Completes when wing-flight distance gained since enable reaches m_DistanceToFly while the frog
 * is alive; OnEnable snapshots the session total as the baseline that Update and GetProgress
 * subtract.
 */
using UnityEngine;

public class FlyDistanceWithWings : BaseMission {

	public float m_DistanceToFly;
	float m_TotalFlyWhenEnbaled;
	
	public override string GetDisplayName(){
		return string.Format("Use wings to fly for "+ m_DistanceToFly.ToString("0.0")+" meters in a single run");	
	}

	public override int GetProgress(){
	
		if(m_Completed){
			return 100;	
		}
		// Example: a baseline of 10, a session total of 25 and a target of 30 give 50 percent.
		float p = (StatsManager.instance.GetProgressWithWingsThisSession()-m_TotalFlyWhenEnbaled)/m_DistanceToFly * 100;
		return (int)Mathf.Min(100, p);
	}
	
	void Update(){
	
		if(!m_Completed){
			if(StatsManager.instance.GetProgressWithWingsThisSession() - m_TotalFlyWhenEnbaled >= m_DistanceToFly){
				if(!Frog.instance.IsDead()){
					Complete();
				}
			}
		}
	}
	
	void OnEnable(){
		
		m_PlayProgressSounds = false;
		m_TotalFlyWhenEnbaled = StatsManager.instance.GetProgressWithWingsThisSession();
	}

}
