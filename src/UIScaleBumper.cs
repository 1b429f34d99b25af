/*
 * Plays a one-shot scale bump. Bump restarts a timer, and Update samples curve AC across
 * BumpLength seconds. It adds the curve value times BumpAmount, or SmallBumpAmount, to the scale
 * recorded in Start. At the end the scale returns to default and the timer goes idle.
 */
using UnityEngine;

public class UIScaleBumper : MonoBehaviour {
	public AnimationCurve AC;

	/// <summary>
	/// Negative means idle, and Update returns at once.
	/// </summary>
	float BumpTime = -1.0f;
	public float BumpLength = 1.0f;
	public float BumpAmount = 0.75f;
	public float SmallBumpAmount = 0.25f;
	bool bUseSmallBump = false;

	Vector3 DefaultScale;

	public void Bump(bool bUseSmall = false) {
		bUseSmallBump = bUseSmall;
		BumpTime = 0.0f;
	}

	// Use this for initialization
	void Start () {
		DefaultScale = transform.localScale;
	}

	// Update is called once per frame
	void Update () {
		if (BumpTime < 0.0f) {
			return;
		}

		BumpTime += Time.deltaTime;
		BumpTime = Mathf.Clamp(BumpTime,0.0f,BumpLength);

		float scale = AC.Evaluate((BumpTime/BumpLength) * AC.length);
		
		if (BumpTime >= BumpLength) {
			BumpTime = -1.0f;
			scale = 0.0f;
		}

		float BumpScale = bUseSmallBump ? SmallBumpAmount : BumpAmount;
		
		transform.localScale = DefaultScale + new Vector3(scale*BumpScale,scale*BumpScale,scale*BumpScale);
	}
}
