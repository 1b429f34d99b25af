/*
 * Fades a cave platform's sprite each frame. It brightens when the frog is on this platform, on
 * nothing, or on its first cave landing, and dims otherwise; the result is then scaled by time
 * spent in the cave and by the frog's height.
 */
using UnityEngine;

public class CavePlatform : MonoBehaviour
{
	private SpriteRenderer m_Renderer;

	private float m_CurrAlpha = 1f;

	private void Start()
	{
		m_Renderer = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
		if (Frog.instance.m_CollidingPlatform == null || Frog.instance.m_CollidingPlatform == base.transform || Frog.instance.m_FirstLandInCave)
		{
			m_CurrAlpha += Time.deltaTime * 3f;
		}
		else
		{
			m_CurrAlpha -= Time.deltaTime * 2f;
		}
		m_CurrAlpha = Mathf.Clamp01(m_CurrAlpha);
		if (Frog.instance.m_TimeInCave < 1.5f)
		{
			// Alpha stays at zero until 0.75 s in the cave and reaches full at 1.25 s, so 1.0 s
			// gives a factor of 0.5.
			float fFadeIn = Mathf.Clamp01(Frog.instance.m_TimeInCave * 2f - 1.5f);
			m_CurrAlpha *= fFadeIn;
		}
		else
		{
			float y = Frog.instance.m_Transform.position.y;
			if (y < 18f)
			{
				// Below a height of 18 the fade is linear over 4 units: y 16 gives 0.5, and y 14
				// or lower gives 0.
				float fFadeOut = 1f - (18f - y) / 4f;
				fFadeOut = Mathf.Clamp01(fFadeOut);
				m_CurrAlpha *= fFadeOut;
			}
		}
		Color color = m_Renderer.color;
		color.a = m_CurrAlpha;
		m_Renderer.color = color;
	}
}
