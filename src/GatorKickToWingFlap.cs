/*
 * Completes when the frog flaps its wings after a croc kick and before landing on any platform.
 * The kick sets m_GatorKick, a platform landing clears it, and OnWingFlap checks it.
 */
using UnityEngine;

public class GatorKickToWingFlap : BaseMission {
	
	
	bool m_GatorKick;
	public override string GetDisplayName(){
		return string.Format("Flap wings after being saved by Gator");	
	}
	
	
	void OnEnable(){
		m_GatorKick = false;
		Frog.OnLandOnPlatform += OnLandOnPlatform;
		Frog.OnKickByCroc += HandleOnKickByCroc;
		Frog.OnWingFlap += OnWingFlap;
	}
	
	void OnDisable(){
		
		Frog.OnLandOnPlatform -= OnLandOnPlatform;
		Frog.OnKickByCroc -= HandleOnKickByCroc;
		Frog.OnWingFlap -= OnWingFlap;
	}

	void HandleOnKickByCroc ()
	{
		m_GatorKick = true;
	}

	void OnLandOnPlatform(Platform LandedPlatform){
		
		m_GatorKick = false;
	}
	
	void OnWingFlap(){
		
		if(m_GatorKick){
			if(!m_Completed){
				Complete();
			}
		}
	}
}
