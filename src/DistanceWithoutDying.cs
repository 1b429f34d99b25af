/*
 * Completes once the frog's m_fGameProgress has grown by m_Distance since the last baseline while
 * the frog is not dead. The baseline is taken on enable and moved to the current progress on each
 * water landing or croc kick, so only unbroken distance counts. A scene reset sets the baseline to
 * 0.
 */
using UnityEngine;

public class DistanceWithoutDying : BaseMission {

	public float m_Distance;
	float distOffset = 0;

    public override string GetDisplayName()
    {
        return string.Format("Complete " + m_Distance.ToString("0.0") + " meters without falling in the water");
    }
	
	void Reset(){
		distOffset = 0;
	}
	
	void OnEnable(){
        m_PlayProgressSounds = false;
        distOffset = Frog.instance.m_fGameProgress;
		Frog.OnSceneReset += Reset;
		Frog.OnLandInWater += new Frog.LandInWater(HandleLandInWater);
		Frog.OnKickByCroc += new Frog.KickByCroc(HandleOnKickByCroc);
	}

	void HandleOnKickByCroc ()
	{
		distOffset = Frog.instance.m_fGameProgress;
	}

	void OnDisable(){
		Frog.OnSceneReset -= Reset;
		Frog.OnLandInWater -= new Frog.LandInWater(HandleLandInWater);
		Frog.OnKickByCroc -= new Frog.KickByCroc(HandleOnKickByCroc);
	}

	void HandleLandInWater ()
	{
		distOffset = Frog.instance.m_fGameProgress;
	}

	void Update () {
		// Example: baseline 12, progress 62 and distance 50 give 50 >= 50, which completes the
		// mission.
		if(Frog.instance.m_fGameProgress - distOffset >= m_Distance && 
		   !Frog.instance.IsDead() && !m_Completed){
			Complete();
		}
	}
}
