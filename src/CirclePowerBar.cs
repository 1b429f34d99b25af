/*
 * Shows the frog's jump charge as two radial fills that fade in while charging and follow the
 * frog. Awake gathers the frog's sprites except the tongue and measures their combined bounds
 * once. Later frames keep those extents and take only the centre from the toad body sprite. Each
 * Update works out the charge fraction from the frog's charge timings, smooths the alpha and moves
 * the bar to that centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class CirclePowerBar : MySingleton<CirclePowerBar>
{
    public Image OuterEmpty;
    public Image OuterFull;
    public Image InnerEmpty;
    public Image InnerFull;
	public SpriteRenderer[] m_arrFrogSprites;
	public SpriteRenderer m_ToadBodySprite;
	
	Bounds	m_OriginalFrogBounds;
	
	bool 	m_bFoundFrogRestBounds = false;
	Vector3 m_vFrogRestBoundExtents;

	
	public bool ShowBar = false;
    public float CurrentBarAlpha = 0.0f;
    float BarAlphaVelocity = 0.0f;
    public float LastCharge = 0.0f;
	Frog m_Frog;

    void Awake()
    {
		m_Frog = Frog.instance;
	
		if (m_arrFrogSprites == null || m_arrFrogSprites.Length == 0)
		{
			SpriteRenderer[] arrSprites = m_Frog.GetComponentsInChildren<SpriteRenderer>();
			// Sized for all child sprites but one, so exactly one sprite is expected on the tongue
			// object.
			m_arrFrogSprites = new SpriteRenderer[arrSprites.Length - 1];
			int iCurIndex = 0;
			for(int i = 0; i < arrSprites.Length; i++)
			{
				if (arrSprites[i].gameObject != m_Frog.m_Tongue.gameObject)
				{
					m_arrFrogSprites[iCurIndex] = arrSprites[i];
					iCurIndex++;
				}
			}
		}
		
		FindFrogBounds(ref m_OriginalFrogBounds);
  
    }
	
	void FindFrogBounds(ref Bounds curFrogBounds)
	{
		// The first call unions the bounds of enabled sprites; if none is enabled, the passed
		// bounds stay unchanged.
		if (!m_bFoundFrogRestBounds)
		{
			bool bPastFirstSpr = true;
			for(int i =0; i < m_arrFrogSprites.Length; i++)
			{
				
				SpriteRenderer spr = m_arrFrogSprites[i];
				
				if (spr.enabled){
					if (bPastFirstSpr)
					{
						curFrogBounds = spr.bounds;
						bPastFirstSpr = false;
					} else
					{
						curFrogBounds.Encapsulate(spr.bounds);
					}
				}
			}
			m_vFrogRestBoundExtents = curFrogBounds.extents;
			
			m_bFoundFrogRestBounds = true;
		} else
		{
			// After the first call only the centre changes, so the extents stay those measured in
			// Awake.
			curFrogBounds.center = m_ToadBodySprite.bounds.center;
			curFrogBounds.extents = m_vFrogRestBoundExtents;
		}
	}

    // Update is called once per frame
    void Update()
    {
        // The bar shows only once the charge passes the minimum and while the frog is alive.
        if (m_Frog.IsCharging() && m_Frog.m_ChargingTime > m_Frog.m_MinCharge && !m_Frog.IsDead())
        {
            ShowBar = true;
        }
        else
        {
            ShowBar = false;
        }

        if (ShowBar)
        {
            CurrentBarAlpha = Mathf.SmoothDamp(CurrentBarAlpha, 1, ref BarAlphaVelocity, 0.1f);
        }
        else
        {
            CurrentBarAlpha = Mathf.SmoothDamp(CurrentBarAlpha, 0, ref BarAlphaVelocity, 0.25f);
        }

        if (CurrentBarAlpha < 0.01f && !ShowBar)
        {
            CurrentBarAlpha = 0;
        }

        Color EmptyBarColor = new Color(1, 1, 1, CurrentBarAlpha);
        OuterEmpty.color = EmptyBarColor;
        OuterFull.color = EmptyBarColor;
        InnerEmpty.color = new Color(1, 1, 1, CurrentBarAlpha * 0.5f);
        InnerFull.color = EmptyBarColor;

        // Fraction of the way from min to max charge, e.g. min 0.2, max 1.2 and charging 0.7 give
        // 0.5.
        float PerCharge = (m_Frog.m_ChargingTime - m_Frog.m_MinCharge) / (m_Frog.m_MaxCharge - m_Frog.m_MinCharge);

        if (ShowBar)
        {
            LastCharge = PerCharge;
        }
        else
        {
            // While hidden, the bar keeps the last shown value, so it does not jump as it fades.
            PerCharge = LastCharge;
        }
	
		// The inner ring moves in quarter steps, rounding up: 0.3 becomes 1.2, which rounds up to
		// 2, for a fill of 0.5.
		float exp = PerCharge * 4;
		int iExp = Mathf.CeilToInt(exp);
        exp = iExp / 4f;
        InnerFull.fillAmount = exp;
        OuterFull.fillAmount = PerCharge;
		
		
		Bounds Current;
		Current = new Bounds();
		FindFrogBounds(ref Current);
		
		transform.position = Current.center;
		
    }
	

}
