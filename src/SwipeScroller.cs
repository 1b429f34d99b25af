/*
 * Turns ToadController swipe input into UI motion every frame, using one of two modes chosen by
 * m_UseScrollRect. In workshop mode a horizontal swipe past 250 calls NextToad or PrevToad once
 * per swipe. In ScrollRect mode the vertical scroll position follows the per-frame swipe delta,
 * and on release the last swipe velocity is passed to the ScrollRect to keep it moving.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeScroller : MonoBehaviour {
	public float m_Sensitivity = 1.0f;
	ScrollRect m_ScrollRect;

	Vector2 m_vLastSwipe = new Vector2(0.0f,0.0f);
	Vector2 m_vLastVel = new Vector2(0.0f,0.0f);
	bool m_bWasInSwipe = false;

	public bool m_UseScrollRect = false;

	// Use this for initialization
	void Awake () {
		m_ScrollRect = GetComponent<ScrollRect>();
	}



	// Update is called once per frame
	void Update () {
		if(m_UseScrollRect)
		{
			UpdateScrollRect();
		}
		else
		{
			UpdateWorkshop();
		}
	}
	void UpdateWorkshop()
	{
		ToadController tc = ToadController.instance;
		if (tc.IsDuringSwipe()) {

			m_vLastSwipe = tc.GetAverageSwipe();
			// m_bWasInSwipe latches after the first trigger, so holding one long swipe changes the
			// toad only once; it resets when the swipe ends.
			if (Mathf.Abs(m_vLastSwipe.x) > 250.0f && m_bWasInSwipe == false) {
				m_bWasInSwipe = true;
				
				if (m_vLastSwipe.x > 0.0f) {
					HUD.instance.GetComponent<Menu>().NextToad();
				} else {
					HUD.instance.GetComponent<Menu>().PrevToad();
				}
			}			
		}
		else {
			m_vLastSwipe = new Vector2(0.0f,0.0f);
			m_bWasInSwipe = false;
		}
		
	}
	void UpdateScrollRect()
	{
		ToadController tc = ToadController.instance;
		// Converts screen pixels to canvas reference units. For example, a reference height of
		// 1920 on a 960-pixel screen gives 2.
		float referenceToPixel = HUD.instance.GetComponent<CanvasScaler>().referenceResolution.y / (float)Screen.height;

		if (tc.IsDuringSwipe()) {
			Vector2 offset = tc.GetAverageSwipe() - m_vLastSwipe;
			Vector2 velocity = tc.GetAverageSwipeVel();

			float fHeight = m_ScrollRect.content.sizeDelta.y;
			// Works in content-height units. With height 1000 and normalized 0.5, vPos is 500; an
			// offset.y of 20 at factor 1 gives 480, which is 0.48.
			float vPos = fHeight * m_ScrollRect.verticalNormalizedPosition;
			vPos -= offset.y * m_Sensitivity * referenceToPixel;

			m_ScrollRect.verticalNormalizedPosition = vPos  / fHeight;
			
			m_vLastVel = velocity;
			m_bWasInSwipe = true;
			m_vLastSwipe = tc.GetAverageSwipe();
		}
		else {
			if (m_bWasInSwipe) {
				// Runs only on the first frame after a swipe ends, since m_bWasInSwipe is cleared
				// just below.
				m_ScrollRect.velocity = new Vector2(0.0f,m_vLastVel.y * m_Sensitivity * referenceToPixel);
			}
			m_vLastSwipe = new Vector2(0.0f,0.0f);
			m_bWasInSwipe = false;
		}
	}
}
