/*
 * Completes when the frog lands on a Branch platform whose SideBranch component has m_HasChameleon
 * set.
 */
using UnityEngine;

public class LandOnBranchWithSnake : BaseMission {
	
	public override string GetDisplayName(){
		return string.Format("Land on a tree branch that has a Chameleon on it");	
	}
	
	void OnEnable(){
		
		Frog.OnLandOnPlatform += OnLandOnPlatform;	
	}
	
	void OnDisable(){
		
		Frog.OnLandOnPlatform -= OnLandOnPlatform;	
	}
	
	void OnLandOnPlatform(Platform LandedPlatform){
		if(LandedPlatform.IsOfType(Platform.PlatformType.Branch)){
			// Branch-type platforms are expected to carry a SideBranch component for this flag to
			// be read.
			if(LandedPlatform.GetComponent<SideBranch>().m_HasChameleon){
				if(!m_Completed){
					Complete();
				}
			}
		}
		
	}
	
}
