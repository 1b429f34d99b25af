/*
 * Ramps a Blur image effect in or out over many frames by stepping its iterations, downsample and
 * spread, and sets flags when the blur is fully on or fully off. StartBlur and EndBlur each stop
 * the opposite coroutine before starting their own, so only one direction runs at a time.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class BlurActivator : MonoBehaviour
{
	Blur m_Blur;
	
	public bool m_BlurFullyIn = false;
	public bool m_BlurFullyOut = true;

	// Use this for initialization
	void Awake ()
	{
		m_Blur = GetComponent<Blur>();
	}
	
	public void StartBlur()
	{
		StopCoroutine("BlurOut");
		StartCoroutine("BlurIn");
	}
	
	public void EndBlur()
	{
		StopCoroutine("BlurIn");
		StartCoroutine("BlurOut");
	}
	
	IEnumerator BlurIn()
	{
		m_BlurFullyOut = false;
		
		m_Blur.enabled = true;
		m_Blur.iterations = 0;
		m_Blur.downsample = 2;
		m_Blur.blurSpread = -0.5f;
		yield return null;
		m_Blur.iterations = 1;
		yield return null;
		m_Blur.iterations = 2;
		yield return null;
		// Spread climbs 0.1 per frame from -0.5 until it reaches 0.6, about eleven frames, and the
		// ramp then repeats at downsample 4.
		while(m_Blur.blurSpread < 0.6f)
		{
			m_Blur.blurSpread += .1f;
			yield return null;
		}
		m_Blur.downsample = 4;
		m_Blur.blurSpread = -0.5f;
		yield return null;
		while(m_Blur.blurSpread < 0.6f)
		{
			m_Blur.blurSpread += .1f;
			yield return null;
		}
		m_BlurFullyIn = true;
	}
	
	IEnumerator BlurOut()
	{
		
		m_BlurFullyIn = false;
		
		m_Blur.blurSpread = 0.6f;
		m_Blur.downsample = 4;
		m_Blur.iterations = 2;
		yield return null;
		// Reverses the ramp at downsample 4 and then at downsample 2, before iterations step down
		// and the component is disabled.
		while(m_Blur.blurSpread > -.5f)
		{
			m_Blur.blurSpread -= .1f;
			yield return null;
		}
		m_Blur.downsample = 2;
		m_Blur.blurSpread = 0.6f;
		while(m_Blur.blurSpread > -.5f)
		{
			m_Blur.blurSpread -= .1f;
			yield return null;
		}
		m_Blur.downsample = 2;
		m_Blur.blurSpread = -0.5f;
		m_Blur.iterations = 2;
		yield return null;
		m_Blur.iterations = 1;
		yield return null;
		m_Blur.iterations = 0;
		yield return null;
		m_Blur.enabled = false;
		yield return null;
		m_BlurFullyOut = true;
	}
}
