/*
 * Counts saves within a run, where a save is a croc kick followed by a platform landing before any
 * landing in water. A kick arms m_KickedByCroc and a water landing disarms it. A platform landing
 * while armed counts one save and disarms the flag. Frog.OnSceneReset clears both the count and
 * the flag.
 */
using UnityEngine;

public class CrocSave : BaseMission {
	public int m_NumberOfCrocSaves;
	int m_CrocCounter;

    bool m_KickedByCroc = false;
    public override string GetDisplayName()
    {
        if(m_NumberOfCrocSaves == 1)
        {
            return string.Format("Get saved by the Hippo");
        }
        return string.Format("Hippo save " + m_NumberOfCrocSaves.ToString() + " Times in a single run");
    }

    void Reset(){
		m_CrocCounter = 0;
		m_KickedByCroc = false;
	}
	
	void OnEnable(){
        Reset();
		Frog.OnSceneReset += Reset;
		Frog.OnKickByCroc += new Frog.KickByCroc(HandleOnKickByCroc);
        Frog.OnLandOnPlatform += new Frog.LandOnPlatform(OnLand);
        Frog.OnLandInWater += new Frog.LandInWater(HandleLandInWater);
    }
	
	void OnDisable(){
		Frog.OnSceneReset -= Reset;
		Frog.OnKickByCroc -= new Frog.KickByCroc(HandleOnKickByCroc);
        Frog.OnLandOnPlatform -= new Frog.LandOnPlatform(OnLand);
        Frog.OnLandInWater -= new Frog.LandInWater(HandleLandInWater);
    }

    void HandleLandInWater()
    {
        m_KickedByCroc = false;
    }

    void HandleOnKickByCroc()
    {
        m_KickedByCroc = true;
    }

    /// <summary>
    /// Example with a target of 2: kick, platform, kick, water, kick, platform counts two saves and
    /// completes. A platform landing with no kick before it counts nothing.
    /// </summary>
    void OnLand(Platform LandedPlatform)
    {
        if(m_KickedByCroc)
        {
            m_CrocCounter++;
            m_KickedByCroc = false;
            if (m_CrocCounter >= m_NumberOfCrocSaves && !m_Completed)
            {
                Complete();
            }
            else
            {
                ShowProgress("Hippo save " + m_NumberOfCrocSaves.ToString() + " Times in a single run" + " (" + GetProgress() + "%)");
            }
        }
    }

    public override int GetProgress()
    {
        float Progress = ((float)m_CrocCounter / (float)m_NumberOfCrocSaves) * 100;
        return (int)Mathf.Min(100, Progress);
    }
}
