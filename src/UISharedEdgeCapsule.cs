/*
 * A singleton image that fades toward transparent white in LateUpdate unless
 * m_bSomethingWasSelected was set during that frame. The flag is cleared after every check, so it
 * must be set again each frame to keep the image showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISharedEdgeCapsule : MySingleton<UISharedEdgeCapsule> {
	public Transform m_Transform;
	public Image m_Image;
	public RectTransform m_RectTransform;

	public bool m_bSomethingWasSelected = false;

	// Use this for initialization
	void Awake () {
		m_Transform = transform;
		m_RectTransform = GetComponent<RectTransform>();
		m_Image = GetComponent<Image>();
	}

	void LateUpdate() {
		if (m_bSomethingWasSelected == false) {
			// A factor of 0.5 halves the remaining difference each frame.
			m_Image.color = Color.Lerp(m_Image.color, new Color(1f,1f,1f, 0f),0.5f);
		}
		m_bSomethingWasSelected = false;
	}
}
