/*
 * Reports this bug to the tutorial while any collider overlaps its trigger.
 */
using UnityEngine;
public class BugTrigger : MonoBehaviour 
{
	private void OnTriggerStay2D(Collider2D col)
	{
		Tutorial.instance.BugInTrigger( GetComponent<Bug>() );
	}
}
