/*
 * Each frame, blends two time-of-day sky sprites through a property block. It adds scrolling
 * clouds whose amount follows the rain and passes on the sky tint from TimeOfDayManager.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
	public Sprite[] m_arrSpritesForTimeOfDay;
	private SpriteRenderer m_Renderer;

	private MaterialPropertyBlock m_MatPropertyBlock;

    public Texture m_SkyCloudTexture;

	// Use this for initialization
	void Start () 
 	{
        m_Renderer = this.GetComponent<SpriteRenderer>();
        if (m_Renderer == null)
        {
            UnityEngine.Debug.LogError("This script must be attached to an object with a sprite renderer component!");
        }

        m_MatPropertyBlock = new MaterialPropertyBlock();

        // Starts from the renderer's current block, so properties not set here keep their values.
        m_Renderer.GetPropertyBlock(m_MatPropertyBlock);
	}

    void LateUpdate()
    {
		float timeOfDay = TimeOfDayManager.instance.CurTimeOfDay;
		// Clamped to 0..4; 4 minus the tiny Epsilon is still 4 in float, and there the %4 wrap
		// gives morning on both sides with a blend of 0.
		timeOfDay = Mathf.Clamp(timeOfDay, Mathf.Epsilon, 4f - Mathf.Epsilon);
		
		// Uses sprites 0..3; time 3.6 gives low 3, high 0 by the %4 wrap, and a blend of 0.6.
		int lowTimeOfDay = Mathf.FloorToInt(timeOfDay) % 4;
		int highTimeOfDay = Mathf.CeilToInt(timeOfDay) % 4;
		
		float t = timeOfDay - Mathf.FloorToInt(timeOfDay);
	
     
        m_MatPropertyBlock.SetTexture("_MainTex", m_arrSpritesForTimeOfDay[lowTimeOfDay].texture);
		m_MatPropertyBlock.SetTexture("_SecondTex", m_arrSpritesForTimeOfDay[highTimeOfDay].texture);

        if (m_SkyCloudTexture != null)
        {
            m_MatPropertyBlock.SetTexture("_CloudTex", m_SkyCloudTexture);
            // The scroll mixes time and camera x, kept in 0..1 by %1; clouds use at most 60% of
            // the cloud amount.
            m_MatPropertyBlock.SetFloat("_CloudScroll", (Time.time * 0.001f + FrogCamera.instance.m_Transform.position.x *0.001f) % 1f);
			m_MatPropertyBlock.SetFloat("_CloudAmount", RainManager.instance.GetCloudAmount() * 0.6f);
        }
        else
        {
            m_MatPropertyBlock.SetFloat("_CloudAmount", 0f);
        }

		m_MatPropertyBlock.SetFloat("_SkyLerp", t);

		Vector4 lerpParams = TimeOfDayManager.instance.arrTintParams[(int)TimeOfDayManager.TintTargets.tint_Sky].m_CurParams;
		float saturation = lerpParams.w;
		// Saturation is sent as its own value, so w of the tint vector is forced to 1.
		lerpParams.w = 1f; //time of day handles this between textures
		m_MatPropertyBlock.SetVector("_TexLerp", lerpParams);
		m_MatPropertyBlock.SetFloat("_Saturation", saturation);

        m_Renderer.SetPropertyBlock(m_MatPropertyBlock);
    }

}
