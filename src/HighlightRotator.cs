/*
 * Pulses a highlight image's scale, opacity and spin speed along a sine curve that repeats every π
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighlightRotator : MonoBehaviour
{
	Image m_Image;
	float m_Scale;
	float m_ScaleVel;

	float m_DefScale = -1;
	float m_Timer;
	public float m_RotateSpeed = 5;
	void Awake()
	{
		m_DefScale = transform.localScale.x;
		m_Image = GetComponent<Image>();
	}

	void Update () {
	
		float scaleTo = 0;
		
		if (m_Timer < Mathf.PI)
		{
			scaleTo = Mathf.Sin(m_Timer);
		} else 
		{
			scaleTo = 0.001f;
		}
		// The scale target runs from 30% to 100% of the default, which makes the alpha run from
		// 0.455 to 0.7.
		scaleTo = Mathf.Lerp(m_DefScale * 0.3f, m_DefScale, scaleTo);
		
		// m_Scale starts at zero, so the highlight grows in over the first frames.
		m_Scale = Mathf.SmoothDamp(m_Scale, scaleTo, ref m_ScaleVel, 0.5f);
		transform.localScale = new Vector3(m_Scale, m_Scale ,m_Scale);
		
		m_Timer+= Time.deltaTime;
		if(m_Timer >= Mathf.PI)
		{
			m_Timer -= Mathf.PI;
		}
		m_Image.color = new Color(1,1,1, 0.35f * scaleTo / m_DefScale + 0.35f);
		// Spin speed follows the pulse and is fastest at full size; the angle wraps at 360
		// degrees.
		transform.localEulerAngles = new Vector3(0, 0, (transform.localEulerAngles.z + Time.deltaTime * m_RotateSpeed * scaleTo / m_DefScale) % 360);
	}
}
