/*
 * Counts jumps launched at full charge and completes once m_JumpCounter reaches m_Jumps.
 * OnJumpFromPlatform marks a qualifying launch, and OnJumpEnded consumes the mark and counts it. A
 * scene reset or re-enable zeroes the count.
 */
using UnityEngine;

public class FullPowerJumps : BaseMission {
	
	public int m_Jumps;
	
	int m_JumpCounter;
	bool m_jumpQualify;
	public override string GetDisplayName(){
		return string.Format("Jump "+m_Jumps.ToString()+" times with full power in a single run");	
	}
	
	public void Reset(){
		m_JumpCounter = 0;
	}
	
	void OnEnable(){
		Reset();
		Frog.OnJumpFromPlatform += OnJumpFromPlatform;
		Frog.OnSceneReset += Reset;
		StatsManager.instance.OnJumpCompleted += OnJumpEnded;
		
	}
	
	void OnDisable(){
		Frog.OnJumpFromPlatform -= OnJumpFromPlatform;
		Frog.OnSceneReset -= Reset;
		StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
	}
	
	void OnJumpFromPlatform(Platform p, float NormalizedCharge){
		// Only a normalized charge of exactly 1 qualifies, and lower charges leave the flag
		// unchanged.
		if(NormalizedCharge == 1){
			m_jumpQualify = true;
		}
	}
	void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform){
		
		if(m_jumpQualify){
			// Clearing the flag before counting makes each full-power launch count once.
			m_jumpQualify = false;
			m_JumpCounter++;
			if(m_JumpCounter >= m_Jumps && !m_Completed){
				Complete();
			}else{
				ShowProgress("Jump "+m_Jumps.ToString()+" times with full power in a single run ("+ GetProgress() + "%)");
			}
		}
	}
	
	public override int GetProgress(){
		float p = ((float)m_JumpCounter/(float)m_Jumps)*100;
		return (int)Mathf.Min(100, p);
	}
	
}
