/*
 * Counts landings that follow a jump taken close to the blimp's grab point. It completes once
 * m_Counter reaches m_NumberOfTimes and otherwise shows progress. Jumped measures the frog's
 * distance to the grab hotspot at takeoff, and OnLandOnPlatform counts the landing if that takeoff
 * was close.
 */
using UnityEngine;

public class LastSecEscapeBlimp : BaseMission {

	
	public int m_NumberOfTimes;
	
	int m_Counter;
	bool m_ClosedAttempt;
	
	public override string GetDisplayName(){
		
		if(m_NumberOfTimes == 1){
			return string.Format("Escape the Blimp in the last second before getting caught");	
		}
		return string.Format("Last second escape from blimp "+m_NumberOfTimes.ToString()+" times in a single run");	
	}
	
	public void Reset(){
		m_ClosedAttempt = false;
		m_Counter = 0;
	}
	
	void OnEnable(){
		
		Reset();
		Frog.OnJumpFromPlatform += Jumped;
		Frog.OnLandOnPlatform += OnLandOnPlatform;	
		Frog.OnSceneReset += Reset;
	}
	
	void OnDisable(){
	Frog.OnJumpFromPlatform -= Jumped;
		Frog.OnLandOnPlatform -= OnLandOnPlatform;	
		Frog.OnSceneReset -= Reset;
	}
	
	void Jumped(Platform P, float Streanght){
	
		
		Vector3 FrogPos = Frog.instance.transform.position;
		Vector3 BlimpPos = Blimp.instance.m_ToadGrabber.GetGrabHotSpot();
		
		float Distance = (FrogPos - BlimpPos).magnitude;
		
		// A takeoff within 0.95 units of the grab hotspot counts as a near escape, and each jump
		// re-evaluates the flag.
		if(Distance < 0.95f){
			m_ClosedAttempt = true;
		}else{
			m_ClosedAttempt = false;
		}
	}
	
	void OnLandOnPlatform(Platform LandedPlatform){
		
		if(m_ClosedAttempt){
			m_Counter ++;
			
			if(m_Counter >= m_NumberOfTimes){
				if(!m_Completed){
					Complete();
				}
		
			}else{
					// Example: a target of 3 with one counted landing shows 33 percent.
					ShowProgress("Last second escape from blimp "+m_NumberOfTimes.ToString()+" times in a single run ("+ GetProgress() + "%)");
				
			}
			
		}
	}
	public override int GetProgress(){
		float p = ((float)m_Counter/(float)m_NumberOfTimes)*100;
		return (int)Mathf.Min(100, p);
	}
	
}
