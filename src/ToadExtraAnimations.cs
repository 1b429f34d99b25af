/*
 * Drives the frog's wing animations and sprites, the tank and strap visibility, underwater bubbles
 * and water splashes, reading Frog state each Update. The idle and jump wing clips loop on the
 * base layer, and their weights are cross-faded by JumpFactor. WingFlap plays once on a higher
 * layer, faded in and out with FlapWeight. Gameplay code starts a flap through WingFlap(); Update
 * then manages its weight and disables the clip when it is done.
 */
using UnityEngine;

public class ToadExtraAnimations : MonoBehaviour {

    Animation m_Animation;
    Frog m_Frog;
    AnimationState WingIdleAS;
    AnimationState WingJumpAS;
    AnimationState WingFlapAS;

    public SpriteRenderer FrontWing;
    public SpriteRenderer BackWing;
    public SpriteRenderer Tank;
    public SpriteRenderer Strap;
    public SpriteRenderer Strap2;

    Sprite keepFrontWingSprite;
    Sprite keepBackWingSprite;
    public Sprite GoldenWingSprite_Front;
    public Sprite GoldenWingSprite_Back;

    public ParticleSystem WingSparkle;
    public ParticleSystem UnderwaterBubble;

    ParticleSystem.EmissionModule m_CachedEmissionModule;

    void Awake ()
    {
        m_Animation = GetComponent<Animation>();

        m_Frog = Frog.instance;

        // The original wing sprites are kept so Update can switch back from the golden ones.
        keepFrontWingSprite = FrontWing.sprite;
        keepBackWingSprite = BackWing.sprite;

        WingIdleAS = m_Animation["WingIdle"];
        WingJumpAS = m_Animation["WingJumping"];
        WingFlapAS = m_Animation["WingFlap"];
        WingFlapAS.wrapMode = WrapMode.Once;

        WingIdleAS.wrapMode = WrapMode.Loop;
        WingJumpAS.wrapMode = WrapMode.Loop;

        WingIdleAS.enabled = true;
        WingJumpAS.enabled = true;

        WingIdleAS.weight = 1;

        // Layer 1 lets the flap override the looping base-layer clips while its weight is raised.
        WingFlapAS.layer = 1;
        WingFlapAS.enabled = false;

        ShowTank( false );
    }

    /// <summary>
    /// Swaps each of the four wing sprites for a sprite in arrNewSkin with the same name. Unmatched
    /// sprites are kept, and if several match, the last one wins.
    /// </summary>
    public void ReplaceSkin( Sprite[] arrNewSkin )
    {
        Sprite[] arrReplacement = new Sprite[4];
        arrReplacement[0] = keepBackWingSprite;
        arrReplacement[1] = keepFrontWingSprite;
        arrReplacement[2] = GoldenWingSprite_Back;
        arrReplacement[3] = GoldenWingSprite_Front;
        for (int i = 0; i < arrReplacement.Length; ++i)
        {
            for (int iNew = 0; iNew < arrNewSkin.Length ; ++iNew)
            {
                if (arrNewSkin[iNew].name == arrReplacement[i].name)
                {
                    arrReplacement[i] = arrNewSkin[iNew];
                    continue;
                }
            }
        }

        keepBackWingSprite = arrReplacement[0];
        keepFrontWingSprite = arrReplacement[1];
        GoldenWingSprite_Back = arrReplacement[2];
        GoldenWingSprite_Front = arrReplacement[3];
    }
    public void ShowWings( bool bShow = true )
    {
    }
    /// <summary>
    /// Toggles only the tank and the first strap; Strap2 is left unchanged.
    /// </summary>
    public void ShowTank( bool bShowTank )
    {
        Tank.GetComponent<SpriteRenderer>().enabled = bShowTank;
        Strap.GetComponent<SpriteRenderer>().enabled = bShowTank;
    }

    public bool IsWingFlapping()
    {
        return false;
    }
    public bool WingFlap()
    {
        // A flap can restart only when none is playing or the current one is past halfway. The
        // result tells whether a flap started.
        if (WingFlapAS.enabled == false || WingFlapAS.normalizedTime > 0.5f)
        {
            WingFlapAS.enabled = true;
            WingFlapAS.normalizedTime = 0;

            // At triple speed the flap runs in a third of its clip length.
            WingFlapAS.speed = 3.0f;

            // In water an extra clip plays on top of the golden or normal flap clip.
            if (m_Frog.m_bInWater )
            {
                MusicManager.instance.PlayGeneralClip(ToadSounds.instance.WingFlapFromWater);
            }
            
			if (m_Frog.m_GoldenWings)
            {
                MusicManager.instance.PlayGeneralClip(ToadSounds.instance.WingFlapGolden);
			}
			else
			{
				MusicManager.instance.PlayGeneralClip(ToadSounds.instance.WingFlaps);
			}

            return true ;
        }
        else
        {
            return false ;
        }
    }

    public ParticleSystem m_WaterSplash1;
    public ParticleSystem m_WaterSplash2;

    public void Splash()
    {
        // Splash strength comes from vertical speed: half of |y|, clamped to 2..5. Example: y = -8
        // gives vel 4 and fade 0.4 + 4/5 * 0.7 = 0.96, so particles live 0.48 s.
        float vel = Mathf.Clamp(Mathf.Abs( Frog.instance.GetVelocity().y ) / 2.0f , 2.0f, 5.0f );
        float fade = 0.4f + vel / 5.0f * (1.2f - 0.5f);

        m_WaterSplash1.Stop();
        m_WaterSplash2.Stop();
        
        m_WaterSplash1.startSpeed = vel * 1.0f;
        m_WaterSplash2.startSpeed = vel * 1.0f;

        m_WaterSplash1.startLifetime = fade * 0.5f;
        m_WaterSplash2.startLifetime = fade * 0.5f;

        // The two emitters sit on either side of the frog at a fixed height of -4.
        m_WaterSplash1.transform.position = new Vector3(m_Frog.m_Transform.position.x + 0.35f, -4, 0);
        m_WaterSplash2.transform.position = new Vector3(m_Frog.m_Transform.position.x - 0.20f, -4, 0);

		m_WaterSplash1.Play();
		m_WaterSplash2.Play();
    }

    void Update()
    {
        // The emission module is fetched each frame, and setting its rate applies to
        // UnderwaterBubble.
        m_CachedEmissionModule = UnderwaterBubble.emission;
        if (m_Frog.m_InUnderWater)
        {
            if (m_Frog.m_bInBubble)
                m_CachedEmissionModule.rate = new ParticleSystem.MinMaxCurve(4 + Random.value * 4); // 4 - 8 one burst per second
            else
                m_CachedEmissionModule.rate = new ParticleSystem.MinMaxCurve(2); // only stay there for the fish kill
        }
        else
        {
            m_CachedEmissionModule.rate = new ParticleSystem.MinMaxCurve(0);
        }

        // The wings are hidden only when the frog has no wing flaps left and no flap is playing.
        if (m_Frog.GetNumWingFlaps() == 0 && WingFlapAS.enabled == false)
        {
            FrontWing.enabled = false;
            BackWing.enabled = false;
        }
        else
        {
            if( m_Frog.m_GoldenWings )
            {
                FrontWing.sprite = GoldenWingSprite_Front;
                BackWing.sprite = GoldenWingSprite_Back;
            }
            else
            {
                FrontWing.sprite = keepFrontWingSprite;
                BackWing.sprite = keepBackWingSprite;
            }
        }

        if( m_Frog.IsInJump() )
        {
            // JumpFactor changes by 2 per second, so a full cross-fade takes 0.5 s.
            JumpFactor = Mathf.Clamp01(JumpFactor + Time.deltaTime * 2);
        }
        else
        {
            JumpFactor = Mathf.Clamp01(JumpFactor - Time.deltaTime * 2);
        }

        // Both weights get +0.1, so neither clip drops to zero; at JumpFactor 0.5 each weight is
        // 0.6.
        WingIdleAS.weight = 1.0f - JumpFactor + 0.1f;
        WingJumpAS.weight = JumpFactor + 0.1f;

        if (WingFlapAS.enabled || m_Frog.GetNumWingFlaps() > 0 )
        {
            FrontWing.enabled = true;
            BackWing.enabled = true;
        }

        // fix z render order
        if (BackWing.enabled) 
        {
            // The back wing draws at a lower sorting order while the frog is on a platform than
            // when it is in the air.
            if( m_Frog.m_CollidingPlatform != null )
            {
                BackWing.sortingOrder = 1995;
            }
            else
            {
                BackWing.sortingOrder = 2005;
            }
        }

        if (WingFlapAS.enabled)
        {
            // Flap weight rises at 4 per second until 90% of the clip, then falls, and the clip is
            // disabled once the weight reaches zero, at most 0.25 s later.
            if (WingFlapAS.normalizedTime > 0.9f)
            {
                FlapWeight = Mathf.Clamp01(FlapWeight - Time.deltaTime * 4);
                if (FlapWeight < Mathf.Epsilon)
                {
                    WingFlapAS.enabled = false;
                }
            }
            else
            {
                FlapWeight = Mathf.Clamp01(FlapWeight + Time.deltaTime * 4);
            }
            WingFlapAS.weight = FlapWeight;
        }
        else
        {
            FrontWing.transform.localScale = new Vector3(1, 1, 1);
            BackWing.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    float JumpFactor;
    float FlapWeight;
}
