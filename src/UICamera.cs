/*
 * Keeps this camera matched to FrogCamera's position, rotation and orthographic size every frame.
 * HandleOnPauseClick points the UI canvas at this camera and activates it when pausing, and hands
 * the canvas back to FrogCamera and deactivates it when resuming.
 */
using UnityEngine;

public class UICamera : MonoBehaviour {

	Camera m_Camera;

	public Canvas m_UICanvas;
	// Use this for initialization
	void Start () {
		m_Camera = GetComponent<Camera>();
	}

	void HandleOnPauseClick(bool bPause) {
		if (bPause) {
			m_UICanvas.worldCamera = m_Camera;
			gameObject.SetActive(true);
		}
		else {
			m_UICanvas.worldCamera = FrogCamera.instance.m_Camera;
			gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
		Camera frogcam = FrogCamera.instance.m_Camera;
		m_Camera.orthographicSize = frogcam.orthographicSize;
		transform.position = frogcam.transform.position;
		transform.rotation = frogcam.transform.rotation;
	}
}
