/*
 * Fades a child Text's alpha in and out using unscaled time, so Time.timeScale does not affect it.
 * ResumeFadeIn starts or continues the fade-in, activating the object when AutoDisableObject is
 * set. Once started, the fade-out overrides the fade-in every frame and can deactivate the object
 * when it ends. AutoFadeOutOnEdge starts that fade-out when the text's corner passes FrogCamera's
 * left edge. Reset returns everything to the starting state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFader : MonoBehaviour {

	public bool AutoDisableObject = true;

	float curFadeInTime = 0.0f;
	float curFadeOutTime = 0.0f;
	public float fadeIn = 0.0f;
	public float fadeOut = 0.0f;

	bool bStartFadeOut = false;
	bool bStartFadeIn = false;

	Text m_Text;
	Color m_Color;

	Vector3[] m_RectCorners = new Vector3[4];

	public bool AutoFadeOutOnEdge = false;
	public bool StartFullyVisible = false;
	// Use this for initialization
	void Awake () {
		m_Text = GetComponentInChildren<Text>();
		m_Color = m_Text.color;
		if (StartFullyVisible) {
			m_Color.a = 1.0f;
		}
		else {
			m_Color.a = 0.0f;
			// Hides the object at startup unless a fade-in was already requested.
			if (AutoDisableObject && bStartFadeIn == false) this.gameObject.SetActive(false);
		}
		m_Text.color = m_Color;
	}

	public bool IsVisible() {
		// Stays true after a fade-out has finished, until Reset clears both flags.
		return bStartFadeIn || bStartFadeOut;
	}

	public float GetFadeAmount() {
		return m_Color.a;
	}

	/// <summary>
	/// While paused, Update holds alpha at the resting value of 0 or 1. curFadeInTime is kept, so
	/// ResumeFadeIn continues from where the fade stopped.
	/// </summary>
	public void DelayFadeIn() {
		if (bStartFadeIn) {
			bStartFadeIn = false;
		}
	}

	public void ResumeFadeIn() {
		bStartFadeIn = true;
		if (AutoDisableObject) this.gameObject.SetActive(true);
	}

	public void StartFadeOut() {
		if (!bStartFadeOut) {
			bStartFadeOut = true;
		}
	}

	public void Reset() {
		curFadeInTime = 0.0f;
		curFadeOutTime = 0.0f;
		bStartFadeOut = false;
		bStartFadeIn = false;
		m_Color.a = 0.0f;
		if (StartFullyVisible) {
			m_Color.a = 1.0f;
		}
		if (m_Text != null) {
			m_Text.color = m_Color;
		}
		if (AutoDisableObject) {
			if (StartFullyVisible) {
				this.gameObject.SetActive(true);
			}
			else {
				this.gameObject.SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (bStartFadeIn) {
			curFadeInTime += Time.unscaledDeltaTime;
			// With fadeIn 0.5, alpha is 0.5 after 0.25 s. A fadeIn of 0 goes straight to alpha 1
			// without dividing.
			if (curFadeInTime < fadeIn) {
				float ratio = curFadeInTime / fadeIn;
				m_Color.a = ratio;
			}
			else {
				m_Color.a = 1.0f;
			}
		}
		else {
			if (StartFullyVisible) {
				m_Color.a = 1.0f;
			}
			else {
				m_Color.a = 0.0f;
			}
		}

		// Evaluated after the fade-in block, so a running fade-out overwrites the alpha the
		// fade-in set.
		if (bStartFadeOut) {
			curFadeOutTime += Time.unscaledDeltaTime;
			if (curFadeOutTime < fadeOut) {
				float ratio = 1.0f - (curFadeOutTime / fadeOut);
				m_Color.a = ratio;
			}
			else {
				m_Color.a = 0.0f;
				if (AutoDisableObject) this.gameObject.SetActive(false);
			}
		}
		else {
			if (AutoFadeOutOnEdge) {
				m_Text.rectTransform.GetWorldCorners(m_RectCorners);
				// Index 0 from GetWorldCorners is the bottom-left corner.
				if (m_RectCorners[0].x < FrogCamera.instance.GetLeftEdge()) {
					bStartFadeOut = true;
				}
			}
		}

		m_Text.color = m_Color;
	}
}
