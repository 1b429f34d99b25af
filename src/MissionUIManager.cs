/*
 * Keeps up to three mission icon objects by slot; slots at or past the array's end are ignored.
 */
using UnityEngine;

public class MissionUIManager : MySingleton<MissionUIManager> 
{

	private GameObject[] MissionIcons;

	void Awake()
	{
		MissionIcons = new GameObject[3];
	}

	public void SetMissionIconAtSlot(int nSlot, GameObject Icon)
	{
		// The null check covers calls made before Awake.
		if (MissionIcons != null && nSlot < MissionIcons.Length)
		{
			MissionIcons[nSlot] = Icon;
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
