using UnityEngine;

/// <summary>
/// Floating score label that rises each frame and destroys itself once offset has dropped to -1; a
/// label starting at offset 0 lives 50 frames, as it moves 0.02 per frame regardless of frame time.
/// </summary>
public class ScoreEvent : MonoBehaviour {

	public float offset;

	public float StartY = 4.0f;

	// Use this for initialization
	void Start () {
		this.transform.localPosition = new Vector3(-6.5f,StartY - offset,1.0f);
	}
	
	// Update is called once per frame
	void Update () {
		offset -= 0.02f;
		if (offset <= -1.0f) {
			Destroy(this.gameObject);
		}

		this.transform.localPosition = new Vector3(-6.5f,StartY - offset,1.0f);
	}
}
