/*
 * Completes when a single finished jump covers at least m_Distance, using the distance
 * StatsManager reports when the jump completes. GetProgress compares the current jump's distance
 * against the target.
 */
using UnityEngine;

public class JumpDistanceMission : BaseMission {
	
	public float m_Distance;
	
	public override string GetDisplayName(){
		return string.Format("Jump "+m_Distance.ToString("0.0")+" meters in a single jump");	
	}
	public override int GetProgress(){
	
		if(m_Completed){
			return 100;	
		}
		// Example: 3.0 of 6.0 meters gives 50.
		float p = StatsManager.instance.GetCurJumpDistance()/m_Distance * 100;
		return (int)Mathf.Min(100, p);
	}
	
	void OnEnable(){
		
		m_PlayProgressSounds = false;
		StatsManager.instance.OnJumpCompleted += OnJumpEnded;
	}
	
	void OnDisable(){
		StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
	}
	void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform){
	
		if(JumpDistance >= m_Distance){
			if(!m_Completed){
				Complete();
			}
		}
	}

}
