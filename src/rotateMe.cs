using UnityEngine;

public class rotateMe : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{

			// Turns by 20 degrees for each unit of game progress.
			this.transform.localEulerAngles = new Vector3(0f, 0f, -Frog.instance.m_fGameProgress * 20f);
	}
}
