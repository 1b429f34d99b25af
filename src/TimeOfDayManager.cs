/*
 * Drives a day cycle and the scene's global colour each frame. Update advances a 0–1 clock, maps
 * it through m_TimeOfDayProgressCurve to a time of day from 0 to 4 and tracks time since the frog
 * died. HandleGlobalEffects then turns cave, thunder, cloud and pause state into brightness and
 * saturation coefficients. Two child tints are then copied to the camera background and the listed
 * materials, and OnDestroy undoes those tints and the reset subscription made in Awake.
 */
using UnityEngine;

public class TimeOfDayManager : MySingleton<TimeOfDayManager> {
    public enum TintTargets { tint_Sky = 9 }
    public SmartTintParams[] arrTintParams;
    public float CurTimeOfDay;
    /// <summary>
    /// Raw cycle position in [0, 1); Awake starts it at 0.75 and SetSun jumps it to 0.4.
    /// </summary>
    public float NativeTimeOfDay;
    public float ChangeTimeEveryMeters = 15.0f;
    public float TransitionLengthSeconds = 10.0f;
    public float DayCycleSeconds = 300.0f;
    public float SaturationWhenRaining = 0.5f;
    public float TimeOfDayOverride = -1f;

    public float m_GlobalSaturationCoeff = 1f;
    public float m_GlobalBrightnessCoeff = 1f;

    public float m_GlobalSaturationCoeff_NoThunder = 1f;
    public float m_GlobalBrightnessCoeff_NoThunder = 1f;

    /// <summary>
    /// -1 while the frog is alive or after a reset; 0 on the first dead frame, then counts unscaled
    /// seconds.
    /// </summary>
    public float m_TimeSinceDeath = -1f;

    private SmartTintParams m_ShotLineTintParams;
    public Color m_ShotLineColor;

    public Material[] arrWaterColorMaterials;

    private int TintID;

    public Material[] arrGlobalColorMaterials;

    public AnimationCurve m_SaturationForTimeOfDayCurve;
    public AnimationCurve m_TimeOfDayProgressCurve;

    void Awake () {
        CurTimeOfDay = 3;
        NativeTimeOfDay = CurTimeOfDay/4;
        TintID = Shader.PropertyToID("_Color");
        arrTintParams = GetComponentsInChildren<SmartTintParams>();
        Frog.OnSceneReset += HandleOnSceneReset;
        // If several children contain BackRocks in their name, the last one found is used.
        for(int i = 0; i < arrTintParams.Length; ++i)
        {
            if(arrTintParams[i].name.Contains("BackRocks"))
            {
                m_ShotLineTintParams = arrTintParams[i];
            }
        }
    }

    public void SetSun()
    {
        NativeTimeOfDay = 0.4f;
    }

    void HandleOnSceneReset()
    {
        m_TimeSinceDeath = -1f;
    }

    /// <summary>
    /// Runs one full Update pass on demand, including the clock advance and key checks.
    /// </summary>
    public void FirstUpdate()
    {
        Update();
    }
	// Update is called once per frame
    float m_fBlackAmount = 0;
	void Update () {
        if (Input.GetKeyDown(KeyCode.W))
        {
            SetSun();
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            // Any value other than 500 switches to 500 first; after that the key flips between a
            // 500- and a 9-second cycle.
            if (DayCycleSeconds == 500f)
            {
                DayCycleSeconds = 9f;
            }
            else
            {
                DayCycleSeconds = 500f;
            }
        }

        // Adds the frame's share of a cycle, e.g. 0.02 s over 300 s adds about 0.000067, then
        // wraps below 1.
        NativeTimeOfDay += Time.deltaTime / DayCycleSeconds;
        NativeTimeOfDay %= 1f;

        if (TimeOfDayOverride > -0.5f)
        {
            CurTimeOfDay = TimeOfDayOverride;
        }
        else
        {
            CurTimeOfDay = Mathf.Clamp01(m_TimeOfDayProgressCurve.Evaluate(NativeTimeOfDay)) * 4f;
        }

        {
            // fPhase is 1 at time of day 1 and 0 once it is 1 or more away; at 1.5 it is 0.5,
            // giving rain saturation 0.625.
            float fPhase = 1f-Mathf.Clamp01(Mathf.Abs(CurTimeOfDay-1f));
            SaturationWhenRaining = Mathf.Lerp(0.75f, 0.5f, fPhase);

            float fShotLineColor = m_ShotLineTintParams.m_CurParams.x;
            // The shot line stays grey until the BackRocks tint's red falls below 0.75, then
            // whitens fast: red 0.74 gives 0.2, red 0.70 or less gives white.
            if (fShotLineColor < 0.75f)
            {
                fShotLineColor = Mathf.Clamp01((0.75f - fShotLineColor) * 20f);
            }
            else
            {
                fShotLineColor = 0f;
            }
            m_ShotLineColor = Color.Lerp(new Color(0.25f, 0.25f, 0.25f, 1f), Color.white, fShotLineColor);
            m_ShotLineColor.a = 0.6f;
        }

        {
            // When neither dead nor playing, the timer keeps its value.
            if (Frog.instance.IsDead())
            {
                if (m_TimeSinceDeath < 0f)
                {
                    m_TimeSinceDeath = 0f;
                }
                else
                {
                    m_TimeSinceDeath += Time.unscaledDeltaTime;
                }
            }
            else if (Frog.instance.GameState == Frog.GameStatus.Playing)
            {
                m_TimeSinceDeath = -1;
            }
        }


        HandleGlobalEffects();

        //BackStars, BackMoon
        int BackStarsColor_ID = 6;
        // Indices 6 and 8 assume at least nine child tint components in hierarchy order.
        arrTintParams[BackStarsColor_ID].Update();
        Color BackStarsColor = new Color(arrTintParams[BackStarsColor_ID].m_CurParams.x, arrTintParams[BackStarsColor_ID].m_CurParams.y, arrTintParams[BackStarsColor_ID].m_CurParams.z, 1);
        FrogCamera.instance.m_Camera.backgroundColor = BackStarsColor;

        //Water
        {
            for (int i = 0; i < arrWaterColorMaterials.Length; ++i)
            {
            // The last water material gets the background colour brightened by half again, so its
            // channels can exceed 1.
            if (i == arrWaterColorMaterials.Length-1)
            {
                arrWaterColorMaterials[i].SetColor(TintID, new Color(BackStarsColor.r * 1.5f, BackStarsColor.g * 1.5f, BackStarsColor.b * 1.5f, BackStarsColor.a));
            }
            else
            {
                arrWaterColorMaterials[i].SetColor(TintID, BackStarsColor);
            }
            }
        }

        //global color
        {
            int ID = 8;
            arrTintParams[ID].Update();
            Color GlobalColor = new Color(arrTintParams[ID].m_CurParams.x, arrTintParams[ID].m_CurParams.y, arrTintParams[ID].m_CurParams.z, 1);
            for (int i = 0; i < arrGlobalColorMaterials.Length; ++i)
            {
                arrGlobalColorMaterials[i].SetColor(TintID, GlobalColor);
            }
        }
    }

    void HandleGlobalEffects()
    {
        // Cave fade goes from 1 to 0 over the first 0.5 s, stays 0 until 1 s, then returns to 1 by
        // 2 s; at 1.5 s it is 0.5. NoThunder values are left as they were.
        if (Frog.instance.m_InCave)
        {
            if (Frog.instance.m_TimeInCave < 0.5f)
            {
                m_GlobalBrightnessCoeff = Mathf.Clamp01(1f - Frog.instance.m_TimeInCave * 2f);
                m_GlobalSaturationCoeff = Mathf.Clamp01(1f - Frog.instance.m_TimeInCave * 2f);
            }
            else
            {
                m_GlobalBrightnessCoeff = Mathf.Clamp01(Frog.instance.m_TimeInCave - 1f);
                m_GlobalSaturationCoeff = Mathf.Clamp01(Frog.instance.m_TimeInCave - 1f);
            }
        }
        else if (RainManager.instance.m_fTimeInThunder >= 0)
        {
            // NoThunder coefficients hold what the plain cloud and time-of-day branch would give,
            // without the flash.
            m_GlobalBrightnessCoeff = 1+RainManager.instance.GetThunderBrightness();
            m_GlobalSaturationCoeff = RainManager.instance.GetThunderSaturation();

            m_GlobalBrightnessCoeff_NoThunder = 1f;
            m_GlobalSaturationCoeff_NoThunder = Mathf.Lerp(1f, SaturationWhenRaining, RainManager.instance.GetCloudAmount()) * m_SaturationForTimeOfDayCurve.Evaluate(CurTimeOfDay);

        }
        else
        {
            m_GlobalBrightnessCoeff = 1f;
            m_GlobalSaturationCoeff = Mathf.Lerp(1f, SaturationWhenRaining, RainManager.instance.GetCloudAmount()) * m_SaturationForTimeOfDayCurve.Evaluate(CurTimeOfDay);

            m_GlobalBrightnessCoeff_NoThunder = m_GlobalBrightnessCoeff;
            m_GlobalSaturationCoeff_NoThunder = m_GlobalSaturationCoeff;
        }

        // m_fBlackAmount ramps 0 to 1 over one unscaled second while paused, except for the two
        // listed reasons, and back down otherwise; full blackness scales all four coefficients by
        // 0.75.
        if (GameManager.instance.IsGamePaused()
            && GameManager.instance.GetPauseReason() != GameManager.PauseReason.SwipeInstruction
            && GameManager.instance.GetPauseReason() != GameManager.PauseReason.TutorialPowerupDemo)
        {
            m_fBlackAmount = Mathf.Clamp01(m_fBlackAmount + Time.unscaledDeltaTime);
            float Blackness = m_fBlackAmount;
            m_GlobalBrightnessCoeff *= 1f - Blackness * 0.25f;
            m_GlobalSaturationCoeff *= 1f - Blackness * 0.25f;

            m_GlobalBrightnessCoeff_NoThunder *= 1f - Blackness * 0.25f;
            m_GlobalSaturationCoeff_NoThunder *= 1f - Blackness * 0.25f;
        }
        else
        {
            m_fBlackAmount = Mathf.Clamp01(m_fBlackAmount - Time.unscaledDeltaTime);
            float Blackness = m_fBlackAmount;
            m_GlobalBrightnessCoeff *= 1f - Blackness * 0.25f;
            m_GlobalSaturationCoeff *= 1f - Blackness * 0.25f;

            m_GlobalBrightnessCoeff_NoThunder *= 1f - Blackness * 0.25f;
            m_GlobalSaturationCoeff_NoThunder *= 1f - Blackness * 0.25f;
        }

        // Cleared after use, so the thunder branch runs only when m_fTimeInThunder was set to zero
        // or more since the last call.
        RainManager.instance.m_fTimeInThunder = -1;
        RainManager.instance.m_fThunderStrength = -1;
    }

    /// <summary>
    /// Restores white on every listed material so the tints set by Update do not stay after
    /// destruction.
    /// </summary>
    void OnDestroy()
    {
        Frog.OnSceneReset -= HandleOnSceneReset;
        for (int i = 0; i < arrWaterColorMaterials.Length; ++i)
        {
            arrWaterColorMaterials[i].SetColor(TintID, Color.white);
        }
        for (int i = 0; i < arrGlobalColorMaterials.Length; ++i)
        {
            arrGlobalColorMaterials[i].SetColor(TintID, Color.white);
        }
    }
}
