/*
 * Counts landings on platforms of type m_PlatformType within a run. It completes once m_Counter
 * reaches m_NumberOfTimes and otherwise shows a progress message. Landing again on the previous
 * platform is not counted, and a scene reset or re-enable zeroes the counter.
 */
using UnityEngine;

public class LandOnPlatformXTimes : BaseMission {
	public int m_NumberOfTimes;
	public Platform.PlatformType m_PlatformType;
	int m_Counter;
	
	public override string GetDisplayName(){
		
		// A target of 1 gets the shorter single-landing wording.
		if(m_NumberOfTimes == 1){
			return string.Format("Land on a "+m_PlatformType.ToString()+" Platform");	
		}
		return string.Format("Land on a "+m_PlatformType.ToString()+" Platform "+m_NumberOfTimes.ToString()+" times in a single run");	
	}
	
	public void Reset(){
		
		m_Counter = 0;
	}
	
	void OnEnable(){
		
		Reset();
		Frog.OnLandOnPlatform += OnLandOnPlatform;	
		Frog.OnSceneReset += Reset;
	}
	
	void OnDisable(){
		
		Frog.OnLandOnPlatform -= OnLandOnPlatform;	
		Frog.OnSceneReset -= Reset;
	}
	
	void OnLandOnPlatform(Platform LandedPlatform){
		
		if(LandedPlatform != Frog.instance.m_PrevPlatform){
		if(LandedPlatform.IsOfType(m_PlatformType)){
			m_Counter++;	
		
			if(m_Counter >= m_NumberOfTimes){
				if(!m_Completed){
					Complete();
				}
		
			}else{
					ShowProgress("Land on a "+m_PlatformType.ToString()+" Platform "+m_NumberOfTimes.ToString()+" times in a single run ("+ GetProgress() + "%)");
				
			}
		}
	}
	}
	
	public override int GetProgress(){
		// Example: 2 of 5 landings gives 40.
		float p = ((float)m_Counter/(float)m_NumberOfTimes)*100;
		return (int)Mathf.Min(100, p);
	}
	
}
