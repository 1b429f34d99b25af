/*
 * Completes when a jump launched with a normalized charge of at least m_HowBig lands on a platform
 * of type to. OnJumpFromPlatform records whether each launch qualifies, and OnJumpEnded checks
 * that flag against the landing platform.
 */
using UnityEngine;

public class LandOnXAfterBigJump : BaseMission {
	
	public Platform.PlatformType to;
	public float m_HowBig = 0.5f;
	bool m_Charged;
	
	public override string GetDisplayName(){
		return string.Format("Complete a big jump to a "+to.ToString());	
	}
	
	void OnEnable(){
		m_Charged = false;
		StatsManager.instance.OnJumpCompleted += OnJumpEnded;
		Frog.OnJumpFromPlatform += OnJumpFromPlatform;
	}
	
	void OnDisable(){
		
		StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
		Frog.OnJumpFromPlatform -= OnJumpFromPlatform;
	}
	
	void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform){
		
		if(LandedPlatform.IsOfType(to) && m_Charged){
			
			if(!m_Completed){
				Complete();
			}
		}
	}
	
	void OnJumpFromPlatform(Platform p, float NormalizedCharge){
		// Each launch overwrites the flag, so only the latest jump's charge counts.
		if(NormalizedCharge >= m_HowBig){
			m_Charged = true;
		}else{
			m_Charged = false;	
		}
	}
}
