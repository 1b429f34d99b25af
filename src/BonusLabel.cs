/*
 * A floating bonus label appears near the player frog, rises, pops in, holds and shrinks away
 * within one second, then destroys itself. Static fields count the live labels and remember the
 * newest one, so a new label at nearly the same x is stacked below the previous one.
 */
using UnityEngine;

public class BonusLabel : MonoBehaviour {
	Vector3 vCurPos;
	Vector3 vCurScale;
	Vector3 vScaleVel;
	Vector3 vFrogOffset = new Vector3( -1, 1, 0 );
	float fTime = 0; 
	float OffsetFromLastLabel = -0.12f;
	
	static public int numBonusLabels = 0;
	static public GameObject LastBonusLabel;
	static public int GetNumLabels() { return numBonusLabels; }
	
	void Awake() {
		numBonusLabels++;
		Frog playerFrog = Frog.GetMainFrog();
		// Uses the viewport point of a spot up and to the left of the frog, with z cleared.
		vCurPos = Camera.main.WorldToViewportPoint(playerFrog.transform.position + vFrogOffset);
		vCurPos.z = 0;
		transform.position = vCurPos;
		vCurScale = new Vector3( 0, 0, 0 );
		vScaleVel = new Vector3(0,0,0);;
		transform.localScale = vCurScale;
		
		if(LastBonusLabel)
		{
			Vector3 lastLabelPos = LastBonusLabel.transform.position;
			// A label within 0.2 in x of the last one moves to at least 0.12 below it.
			if(Mathf.Abs(lastLabelPos.x - vCurPos.x) < 0.2f)
			{
				vCurPos.y = Mathf.Min (vCurPos.y, LastBonusLabel.transform.position.y + OffsetFromLastLabel );
				transform.position = vCurPos;
			}
		}
		LastBonusLabel = this.gameObject;
	}
	
	// Use this for initialization
	void Start () {
		transform.position = vCurPos;
		transform.localScale = vCurScale;
	}
	
	// Update is called once per frame
	void Update () {
		vCurPos = vCurPos + new Vector3( 0, Time.deltaTime * 0.25f, 0 );
		transform.position = vCurPos;
		
		fTime += Time.deltaTime;
		// Scale timeline: grows to 1 by 0.15 s, holds until 0.9 s and shrinks to 0 by 1 s. The
		// label is then removed, after the count and last-label reference are updated.
		if(fTime < 0.15f) {
			transform.localScale = Vector3.SmoothDamp( transform.localScale, new Vector3(1,1,1), ref vScaleVel, 0.15f - fTime );
		} else if(fTime < 0.9f) {
			transform.localScale = Vector3.SmoothDamp( transform.localScale, new Vector3(1,1,1), ref vScaleVel, 0.15f);
		} else if(fTime < 1) {
			transform.localScale = Vector3.SmoothDamp( transform.localScale, new Vector3(0,0,0), ref vScaleVel, 1 - fTime );
		} else {
			numBonusLabels--;
			if(LastBonusLabel == this.gameObject) {
				LastBonusLabel = null;
			}
			Destroy(this.gameObject);
		}
	}
}
