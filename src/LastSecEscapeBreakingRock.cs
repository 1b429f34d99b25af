/*
 * Counts jumps off FloatingRock platforms once m_TimeOnPlatform exceeds 2.25. It completes when
 * m_Times reaches m_NumberOfTimes and otherwise shows progress. A scene reset or re-enable zeroes
 * the count.
 */
using UnityEngine;

public class LastSecEscapeBreakingRock : BaseMission {
	public int m_NumberOfTimes;
	
	int m_Times;
	
	public override string GetDisplayName(){
		// Targets of 1 and 2 get their own wording, and larger targets use the generic sentence.
		if(m_NumberOfTimes == 1){
			return string.Format("Escape in the last second from a breaking platform");	
		}
		if(m_NumberOfTimes == 2){
			return string.Format("Escape in the last second from a breaking platform twice in a single run");	
		}
		
		return string.Format("Escape in the last second from a breaking platform "+m_NumberOfTimes.ToString()+" in a single run");	
	}
	
	public void Reset(){
		m_Times = 0;
	}
	
	void OnEnable(){
		
		Reset();
		Frog.OnJumpFromPlatform += Jumped;
		Frog.OnSceneReset += Reset;
	}
	
	void OnDisable(){

		Frog.OnJumpFromPlatform -= Jumped;
		Frog.OnSceneReset -= Reset;
	}
	
	void Jumped(Platform P, float Streanght){
		
		if(P.IsOfType(Platform.PlatformType.FloatingRock)){
			// The value must be strictly above 2.25, so leaving at exactly 2.25 does not count.
			if(P.m_TimeOnPlatform > 2.25f){
				m_Times ++;
				if(m_Times >= m_NumberOfTimes){
					if(!m_Completed){
						Complete();
					}
					
				}else{
					ShowProgress("Escape in the last second from a breaking platform "+m_NumberOfTimes.ToString()+" in a single run ("+ GetProgress() + "%)");
					
				}
			}
		}
		
	}
	
	public override int GetProgress(){
		// Example: 1 of 2 escapes gives 50.
		float p = ((float)m_Times/(float)m_NumberOfTimes)*100;
		return (int)Mathf.Min(100, p);
	}
}
