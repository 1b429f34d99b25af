/*
 * Counts consecutive landings on platforms of type m_Plat and completes once m_Counter reaches
 * m_Times. Landing on another type, landing in water, a croc kick, a scene reset or re-enabling
 * all restart the streak at zero.
 */
using UnityEngine;

public class JumpOnPlatformXtimesInARow : BaseMission {
	
	public Platform.PlatformType m_Plat;
	public int m_Times;
	
	int m_Counter;
	
	public override string GetDisplayName(){
		return string.Format("Jump on "+m_Plat.ToString()+ " "+m_Times.ToString()+" Times in a row");	
	}
	
	public void Reset(){
		m_Counter = 0;
	}
	public override int GetProgress(){
		float p = ((float)m_Counter/(float)m_Times)*100;
		return (int)Mathf.Min(100, p);
	}
	
	void OnEnable(){
		Reset();
		Frog.OnLandOnPlatform += OnLandOnPlatform;	
		Frog.OnSceneReset += Reset;
		Frog.OnKickByCroc += HandleOnKickByCroc;
		Frog.OnLandInWater += HandleOnLandInWater;
	}

	void HandleOnLandInWater ()
	{
		m_Counter = 0;	
	}
	
	void OnDisable(){
		
		Frog.OnLandOnPlatform -= OnLandOnPlatform;
		Frog.OnSceneReset -= Reset;
		Frog.OnKickByCroc -= HandleOnKickByCroc;
		Frog.OnLandInWater -= HandleOnLandInWater;
	}
	
	void OnLandOnPlatform(Platform LandedPlatform){
		
		// Landing again on the previous platform is ignored, so it neither extends nor breaks the
		// streak.
		if(LandedPlatform == Frog.instance.m_PrevPlatform){
			return;	
		}
		if(LandedPlatform.IsOfType(m_Plat)){
			
			m_Counter++;
		}else{
			
			// Two matching landings followed by one other type leave the count at 0.
			m_Counter = 0;
		}
		
		if(m_Counter >= m_Times){
			if(!m_Completed){
				Complete();
			}
		}
	}

	void HandleOnKickByCroc ()
	{
		m_Counter = 0;	
	}
}
