/*
 * Runs a looping rain-and-thunder cycle. A coroutine raises a 0..1 rain amount, holds it, lowers
 * it and pauses. Update turns that amount into particle rates, cloud alpha and a thunder
 * countdown. Each strike plays a free thunder AudioSource and advances a shared progress value,
 * which the brightness and saturation getters read through curves. Rain and cloud amounts read
 * zero while the frog is underwater or in a cave.
 */
using UnityEngine;
using System.Collections;

public class RainManager : MySingleton<RainManager>
{
	public AudioClip[] m_arrThunders;
	/// <summary>
	/// One AudioSource per clip, at the same index as m_arrThunders, so several strikes can sound
	/// at once.
	/// </summary>
	private AudioSource[] m_arrThunderSources;

	private ParticleSystem[] m_allRainParticleSystems;
	public ParticleSystem m_RainCircleParticles;
	private ParticleSystem.EmissionModule m_CachedEmissionModule;


    /// <summary>
    /// Keeps counting below zero while thunder is not allowed, so a strike fires on the first frame
    /// the rain gets heavy enough.
    /// </summary>
    private float m_TimeToThunder;

	public float m_fThunderStrength;
	/// <summary>
	/// Progress 0..1 of the furthest-along running strike, or -1 when none runs; used as the curve
	/// input.
	/// </summary>
	public float m_fTimeInThunder = -1f;

	/// <summary>
	/// 1 while rising, -1 while falling, 0 while holding at full or empty.
	/// </summary>
	private float m_RainTrend;
	private float m_RainAmount;


	public SpriteRenderer m_RainClouds;

	public AnimationCurve m_ThunderBrightnessCurve;
	public AnimationCurve m_ThunderSaturationCurve;

	private bool m_bFirstTimeSinceAppLoad = true;

    void Awake()
	{
		m_arrThunderSources = new AudioSource[m_arrThunders.Length];

		for (int i = 0; i < m_arrThunders.Length; ++ i)
		{
			m_arrThunderSources[i] = this.gameObject.AddComponent<AudioSource>();
			m_arrThunderSources[i].clip = m_arrThunders[i];
			m_arrThunderSources[i].loop = false;
			m_arrThunderSources[i].volume = 1.0f;
			m_arrThunderSources[i].pitch = 1.0f;
		}


		ParticleSystem.EmissionModule rainCircleEmission = m_RainCircleParticles.emission;
        rainCircleEmission.rate = new ParticleSystem.MinMaxCurve(0.0f);


		m_TimeToThunder = 0f;
		m_RainAmount = 0f;


		m_allRainParticleSystems = GetComponentsInChildren<ParticleSystem>();
	}

	void Start()
	{
		StartCoroutine("RainHandler");
	}

    public float GetTimeInThunder()
    {
        return m_fTimeInThunder;
    }

	public bool CanDoThunder()
	{
		return (m_RainAmount > 0.95f);
	}

	public float GetRainAmount()
	{
		if (Frog.instance.m_InUnderWater || Frog.instance.m_InCave)
			return 0f;

		// Rain shows only in the top tenth of the amount: 0.95 gives 0.05/0.1 = 0.5, and 0.9 or
		// below gives 0.
		return Mathf.Clamp01((m_RainAmount - 0.9f) / 0.1f);
	}

    public float GetCloudAmount()
    {
		if (Frog.instance.m_InUnderWater || Frog.instance.m_InCave)
			return 0f;

		// Clouds fill first: amount 0.45 gives 0.5, and anything from 0.9 up gives 1, before any
		// rain shows.
		return Mathf.Clamp01((m_RainAmount) / (0.9f));
    }

	public float GetRainTrend()
	{
		return m_RainTrend;
	}

	public float GetThunderBrightness()
	{
		return m_ThunderBrightnessCurve.Evaluate(m_fTimeInThunder) * m_fThunderStrength;
	}

	public float GetThunderSaturation()
	{
		return m_ThunderSaturationCurve.Evaluate(m_fTimeInThunder) * TimeOfDayManager.instance.SaturationWhenRaining;
	}

	void Update()
	{
		// Key W clears the weather and Q makes it full at once; the coroutine's loops read the
		// current amount, so their ramps are shortened or skipped.
		if (Input.GetKeyDown(KeyCode.W))
		{
			m_RainAmount = 0f;
			m_RainTrend = 0f;
		}

		if (Input.GetKeyDown(KeyCode.Q))
		{
			m_RainAmount = 1f;
			m_RainTrend = 1f;
		}

        float rainAmount = GetRainAmount();
        if (FrogCamera.instance.m_WaterRenderer != null)
        {
            Bounds waterBounds = FrogCamera.instance.m_WaterRenderer.bounds;
            m_RainCircleParticles.transform.position = new Vector3(m_RainCircleParticles.transform.position.x, waterBounds.max.y - 2f, 0f);

            float cameraX = FrogCamera.instance.m_Transform.position.x;
            float cameraY = FrogCamera.instance.m_Transform.position.y;

            for (int i = 0; i < m_allRainParticleSystems.Length; i++)
            {
                m_CachedEmissionModule = m_allRainParticleSystems[i].emission;
                if (i == m_allRainParticleSystems.Length - 1)
                {
                    //the water rain...
                    if (FrogCamera.instance.m_WaterRenderer != null)
                    {
                        Bounds curWaterBounds = FrogCamera.instance.m_WaterRenderer.bounds;
                        m_allRainParticleSystems[i].transform.position = new Vector3(cameraX, curWaterBounds.center.y, 0f);
                    }

                    m_CachedEmissionModule.rate = new ParticleSystem.MinMaxCurve(200 * rainAmount);
                }
                else
                {
                    // Left and top view edges: camera (0, 0), size 5 and aspect 2 give x -10 and y
                    // 5, so screen rain spawns at (10, 5).
                    float minAllowedCamX = cameraX - FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
                    float maxAllowedCamY = cameraY + FrogCamera.instance.m_Camera.orthographicSize;
                    m_allRainParticleSystems[i].transform.position = new Vector3(minAllowedCamX + 20, maxAllowedCamY, 0f);
                    m_CachedEmissionModule.rate = new ParticleSystem.MinMaxCurve(900 * rainAmount);
                }
            }
        }


        if (Input.GetKeyDown(KeyCode.T))
		{
			StartCoroutine("DoThunder");
		}


		m_TimeToThunder -= Time.deltaTime;
 		if ((m_TimeToThunder < 0f) && CanDoThunder())
		{
			StartCoroutine("DoThunder");

			m_TimeToThunder = Random.Range(0.5f, 20f);
		}


		if (m_RainClouds != null)
		{
			m_RainClouds.color = new Color(m_RainClouds.color.r, m_RainClouds.color.g, m_RainClouds.color.b, GetCloudAmount() * 0.85f);
		}
    }

	public void AddThunderNow()
	{
		if (CanDoThunder())
		{
			StartCoroutine("DoThunder");

			m_TimeToThunder = Random.Range(0.5f, 20f);
		}
	}

	//for starting in the rain...this is a hack, but i can't think of a better way to solve the issue
	IEnumerator RainHandler()
	{
		// With rain already at 1, the first loop pass skips the rising ramp and goes straight to
		// the hold.
		if (m_bFirstTimeSinceAppLoad)
		{
			m_RainTrend = 1f;
			m_RainAmount = 1f;

			m_bFirstTimeSinceAppLoad = false;

			yield return null;
		}
		else
			yield return new WaitForSeconds(Random.Range(0, 300));

		while (true)
		{
			m_RainTrend = 1f;

			while (m_RainAmount < 1f)
			{
				// At 1/15 per second, a full ramp takes 15 seconds; the value is then snapped to
				// exactly 1.
				m_RainAmount = m_RainAmount + Time.deltaTime / 15f;
				
				yield return null;
			}

			m_RainAmount = 1f;
            m_RainTrend = 0f;

            // Integer Random.Range excludes its upper bound: the hold lasts 30 to 74 seconds and
            // the dry pause 90 to 299.
            yield return new WaitForSeconds(Random.Range(30, 75));

			m_RainTrend = -1f;

			while (m_RainAmount > 0f)
			{
				m_RainAmount = m_RainAmount - Time.deltaTime / 15f;
				
				yield return null;
			}

			m_RainAmount = 0f;		
			m_RainTrend = 0f;

			yield return new WaitForSeconds(Random.Range(90, 300));
		}
	}

	IEnumerator DoThunder()
	{
		float fTime = 0f;
		
		// Strength falls in 2..5 and speed in 0.5..1.5; on the start screen the strength doubles.
		float fThunderStrength = 2.0f + Random.value * 3.0f;
		float fThunderSpeed = 0.5f + Random.value;

		if (Frog.instance.GameState == Frog.GameStatus.InStartScreen)
			fThunderStrength *= 2.0f;
		
		int iThunderSound = 0;
		bool bHaveThunderAvail = false;
		int iAvailThunder = -1;
		// Each free source has a 50% chance to be taken. If the scan ends, the last free one seen
		// is used; with none free, the strike is dropped with no flash.
		while (iThunderSound < m_arrThunders.Length)
		{
			if (!m_arrThunderSources[iThunderSound].isPlaying)
			{
				bHaveThunderAvail = true;
				iAvailThunder = iThunderSound;
				if (Random.value < 0.5f)
					break;//go with this option
			}
				
			iThunderSound++;
		}
		
		if (iThunderSound == m_arrThunders.Length)
		{
			if (!bHaveThunderAvail)
				yield break;
				
			iThunderSound = iAvailThunder;
		}
		
		// Speed 0.5 gives pitch 0.75, 1.0 gives 1.0, 1.5 gives 1.25.
		m_arrThunderSources[iThunderSound].pitch = 0.75f + (fThunderSpeed - 0.5f) * 0.5f;
		m_arrThunderSources[iThunderSound].volume = 1f;
		m_arrThunderSources[iThunderSound].Play();

		while (fTime < 1.0f)
		{
			// fTime reaches 1 after 1/speed seconds, so a strike lasts about 0.67 to 2 seconds.
			fTime = fTime + Time.deltaTime * fThunderSpeed;
            // Max stops overlapping strikes from pulling the shared values back; the furthest
            // progress and strongest strike win.
            m_fTimeInThunder = Mathf.Max(m_fTimeInThunder, fTime);
            m_fThunderStrength = Mathf.Max(m_fThunderStrength, fThunderStrength);

			yield return null;
		}

        m_fTimeInThunder = -1f;

		yield return null;
	}

	
}
