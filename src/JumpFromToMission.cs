/*
 * Completes when a finished jump starts from a platform of type from and lands on a platform of
 * type to.
 */
using UnityEngine;

public class JumpFromToMission : BaseMission {
	public Platform.PlatformType from;
	public Platform.PlatformType to;
	
	public override string GetDisplayName(){
		return string.Format("Jump from "+from.ToString()+" to "+to.ToString());	
	}
	
	void OnEnable(){
		
		StatsManager.instance.OnJumpCompleted += OnJumpEnded;
	
	}
	
	void OnDisable(){
		
		StatsManager.instance.OnJumpCompleted -= OnJumpEnded;
	}
	
	void OnJumpEnded(float JumpDistance, Platform.PlatformType[] originPlatformTypes, Platform LandedPlatform){
		if(originPlatformTypes != null){
		// A null origin list never completes; otherwise any listed origin type may match from.
		for(int i = 0; i < originPlatformTypes.Length; i++){	
				if(originPlatformTypes[i] == from && LandedPlatform.IsOfType(to)){
					
					if(!m_Completed){
						Complete();
					}
				}
			}	
		}
	}
}
