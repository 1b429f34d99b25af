/*
 * Moves an orthographic camera each frame so the frog stays at a chosen viewport point, smoothing
 * position and zoom with SmoothDamp. Update handles a few debug keys and then calls
 * PropagateCamera. PropagateCamera either pins the camera to the start-menu spot or builds a
 * follow target from the frog's height, the blimp chase and special areas, and Update then derives
 * the movement values that parallax code reads. Shake samples and MoveCamera offsets ride on top
 * of the smoothed path for one frame and are removed before the next smoothing step, and the
 * accelerometer offset is handled the same way on the transform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI; // UI

public class FrogCamera : MySingleton<FrogCamera>
{
	public Transform m_FollowTarget;
    public float m_FollowDamping;
    /// <summary>
    /// Viewport coordinates (0 to 1 across the screen) where the frog should appear. The
    /// current-frame copy below is this value shifted by height, blimp and zoom adjustments.
    /// </summary>
    public Vector3 m_FrogPosInCameraSpace;
    public Vector3 m_CurFrogPosInCamSpace;

	/// <summary>
	/// Smoothed camera position without the accelerometer offset. PropagateCamera sets the
	/// transform to this plus that offset.
	/// </summary>
	private Vector3			m_CurrentPosition;
	private Vector3			m_CurrentVelocity;

    private float m_BaseDefaultZoom_4by3;
	private float			m_DefaultZoom;
	private float			m_TargetZoom;
	private float			m_CurrentZoom;
	private float			m_DeltaZoom;
	private float			m_ZoomVelocity;
	private float			m_BlimpAddX = 0.0f;
    private int     m_CameraCullingMask;
	[HideInInspector]
	public Camera			m_Camera;
	[HideInInspector]
	public Transform		m_Transform;
	
	private Vector3 m_PrevPos;
	private Vector3 m_StartMenuPos;

    public Renderer m_WaterRenderer;

	private float m_ZoomFollowRate = 1.0f;

    ShakeGenerator m_CamShake;
    float m_fTimeSinceShake;

    public Text m_FPSText;

	private AnimationCurve		m_ShakeX;
	private AnimationCurve		m_ShakeY;

	Vector3 m_vExternalMove = new Vector3(0,0,0);
	Vector3 m_vLastExternalMove = new Vector3(0,0,0);
	
	Vector3 m_ToadLastVelocity = new Vector3(0,0,0);

	public Vector3 m_DeltaMovement = new Vector3(0,0,0);
	public Vector3 m_TotalDeltaMovement = new Vector3(0,0,0);

	private float m_LimitY = -2.0f;
	private float m_WaitForMovieToEnd = 0.1f;

    /// <summary>
    /// Half the visible width, as a distance from the camera centre. It is recomputed from zoom and
    /// aspect whenever zoom changes.
    /// </summary>
    public float m_KillDistanceFromCenter = 12.0f;

    Vector3 LastUsedAccelerometerOffset = new Vector3(0, 0, 0);
    Vector3 AccelerometerOffset = new Vector3(0, 0, 0);

    /// <summary>
    /// Fraction of vertical camera motion passed on in the parallax values.
    /// </summary>
    public float YParallaxRatio = 0.75f;

	Quaternion oldAttitude;
	Vector3 OldGyro = new Vector3(0,0,0);

    void Awake ()
	{
		m_Camera = GetComponent<Camera>();
        m_CamShake = GetComponent<ShakeGenerator>();

		m_CameraCullingMask = m_Camera.cullingMask;
		
		// Nothing is drawn until Update restores the saved mask after the short start delay.
		m_Camera.cullingMask = 0;
		
		m_Transform = transform;

		Frog.OnSceneReset += Reset;

		m_FollowTarget = Frog.instance.transform;

        m_BaseDefaultZoom_4by3 = m_Camera.orthographicSize;
        float fAspectRatio = (float) Screen.width / (float) Screen.height;
        // Screens wider than 4:3 get a smaller orthographic size. For 16:9 the ratio to 4:3 is
        // 1.333, giving 0.333 * 0.85 + 1 = 1.283, so zoom is the base size divided by 1.283.
        // Screens at 4:3 or narrower keep the base size.
        float fAspectRatioDiff = (Mathf.Max(fAspectRatio / (4.0f / 3.0f), 1) - 1.0f) * 0.85f + 1;
        
        m_CurrentZoom = m_TargetZoom = m_DefaultZoom = m_BaseDefaultZoom_4by3 / fAspectRatioDiff;

        // Takes the larger of 1.25 times the default zoom and the current zoom, times aspect,
        // which is the view's half-width at that size.
        m_KillDistanceFromCenter = Mathf.Max(m_DefaultZoom * 1.25f, m_CurrentZoom) * m_Camera.aspect + 2.0f;
        m_DeltaZoom = 0;

		m_StartMenuPos = m_Transform.position;

		GameManager.OnPauseClick += OnPause;
	}

	void OnPause(bool bPause)
	{
	}
	
	void Start()
	{
		Reset ();
		m_CurFrogPosInCamSpace = m_FrogPosInCameraSpace;
	}

	public float GetRightEdge()
	{
		// An orthographic camera's half-height is orthographicSize, so its half-width is that
		// value times aspect.
		return m_Transform.position.x +  (m_Camera.orthographicSize * m_Camera.aspect);
	}

	public float GetLeftEdge()
	{
		return m_Transform.position.x - (m_Camera.orthographicSize * m_Camera.aspect);
	}

	public void Reset()
	{
        m_FPSText.text = string.Empty;

		Vector3 followPos = m_FollowTarget.position;

        m_CurFrogPosInCamSpace = m_FrogPosInCameraSpace;
		// Shifting the camera by the gap between this world point and the frog puts the frog at
		// the configured viewport spot.
		Vector3 viewportDesired = m_Camera.ViewportToWorldPoint(m_FrogPosInCameraSpace);

		Vector3 diff = viewportDesired - followPos;
		diff.z = 0;
		Vector3 desired = m_Transform.position - diff;

        float fAspectRatio = (float) Screen.width / (float) Screen.height;
        float fAspectRatioDiff = (Mathf.Max(fAspectRatio / (4.0f / 3.0f), 1) - 1.0f) * 0.85f + 1;
        
        m_CurrentZoom = m_TargetZoom = m_DefaultZoom = m_BaseDefaultZoom_4by3 / fAspectRatioDiff;

		m_DeltaZoom = 0;
		m_ZoomVelocity = 0;
		m_Camera.orthographicSize = m_CurrentZoom;

        m_KillDistanceFromCenter = Mathf.Max(m_DefaultZoom * 1.25f, m_CurrentZoom) * m_Camera.aspect;

		// Floor for the camera's y. It drops far down when underwater or when the camera already
		// sits below 0.5, which disables the clamp below.
		m_LimitY = 0.5f;
		if (Frog.instance.m_InUnderWater || m_Transform.position.y < m_LimitY)
		{
			m_LimitY = -400;
		}

		if (desired.y < m_LimitY) {
			desired.y = m_LimitY;
		}

		m_Transform.position = desired;
		m_PrevPos = m_Transform.position;
		m_CurrentPosition = m_Transform.position;

		m_CurrentVelocity = new Vector3(0.0f, 0.0f, 0.0f);

        // The computed follow position is kept in m_CurrentPosition and m_PrevPos, while the
        // transform itself returns to the start-menu spot.
        m_Transform.position = m_StartMenuPos;
        AccelerometerOffset = LastUsedAccelerometerOffset = new Vector3(0, 0, 0);

		// Running Update here applies the reset state in this frame instead of the next.
		Update ();
	}

	public void SetTargetZoom(float fRelative = 1.0f, float fRate = 1.0f)
	{
		// Zoom targets are relative to the aspect-adjusted default, so 1.5 means half again the
		// default size. The rate multiplies the zoom smoothing time, so larger values zoom more
		// slowly.
		m_TargetZoom = m_DefaultZoom * fRelative;

		m_ZoomFollowRate = fRate;
	}

    public void ShowFPS(bool bShow)
    {
        GameObject FPS = m_FPSText.gameObject;
        if (bShow)
        {
            FPS.SetActive(true);
        }
        else
        { 
            FPS.SetActive(false);
        }  
    }
    
    bool bTakingScreenshots = false;
    int m_NumScreenshots = 0;
    /// <summary>
    /// Saves PNGs to the persistent data folder, one every four frames while a or q is held and
    /// exactly one on a tap. resMult scales the capture resolution, and numbering continues across
    /// bursts through m_NumScreenshots.
    /// </summary>
    IEnumerator TakeScreenshotBurst(int resMult = 1)
    {
        float fPrevMaxDT = Time.maximumDeltaTime;
        // Capping the frame step at 1/60 s keeps game time advancing in small steps while
        // capturing slows frames down.
        Time.maximumDeltaTime = 1.0f / 60.0f;

        bool bKeepShowFPS = SaveGame.instance.m_PlayerSettings.ShowFPS;
        ShowFPS(false);

        bTakingScreenshots = true;
        Debug.Log("Saving screenshots to " + Application.persistentDataPath);
        int k = m_NumScreenshots;
        while (true)
        {
            ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/Screenshot" + k.ToString("D2") + ".png", resMult);

            yield return null;
            if (!Input.GetKey("a") && !Input.GetKey("q"))
            {
                break;
            }
            yield return null;
            yield return null;
            ++k;
            yield return null;
        }
        m_NumScreenshots = k + 1;

        Time.maximumDeltaTime = fPrevMaxDT;
        // Writes back the saved ShowFPS setting, since ShowFPS(false) above only hid the text
        // object.
        SaveGame.instance.m_PlayerSettings.ShowFPS = bKeepShowFPS;

        bTakingScreenshots = false;
    }

    void Update ()
	{
		// Counts down the start delay in steps of at most 1/30 s, so the mask comes back after no
		// fewer than three frames even when a frame is long.
		if (m_WaitForMovieToEnd > 0.0f)
		{
			m_WaitForMovieToEnd -= Mathf.Min(1.0f/30.0f, Time.deltaTime);
			if (m_WaitForMovieToEnd <= Mathf.Epsilon)
			{
				m_Camera.cullingMask = m_CameraCullingMask;
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

        if (SaveGame.instance.m_PlayerSettings.ShowFPS) 
        {
            UpdateFPS();
        }

        if (!bTakingScreenshots)
        {
            if (Input.GetKeyDown("a"))
            {
                StartCoroutine(TakeScreenshotBurst());
            }

            if (Input.GetKeyDown("q"))
            {
                StartCoroutine(TakeScreenshotBurst(2));
            }
        }

        if (Input.GetKeyDown("s"))
        {
            SaveGame.instance.m_PlayerSettings.ShowHUD = !SaveGame.instance.m_PlayerSettings.ShowHUD;
        }

        AccelerometerOffset = OldGyro;

        if (Frog.instance.m_InCave || Frog.instance.m_InUnderWater)
        {
            AccelerometerOffset = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // Must run before the two movement readings, since both compare the new transform with the
        // m_PrevPos set inside it.
        PropagateCamera();
        m_DeltaMovement = GetDeltaMovement();
        m_TotalDeltaMovement = GetTotalDeltaMovement();

        if (Input.GetKey("z"))
        {
            m_TargetZoom += Time.deltaTime * 1.0f;
        }
        if (Input.GetKey("x"))
        {
            m_TargetZoom -= Time.deltaTime * 1.0f;
        }

        if (Input.GetKey("y"))
        {
            StartCamShake(0.25f, 0.1f);
        }
    }

    public void StartCamShake(float fLength, float fStrength)
    {
        // Restarting the shake timer makes PropagateCamera sample the new shake from its start.
        m_CamShake.GenerateShake(fLength, 50, fStrength);
        m_fTimeSinceShake = 0.0f;
    }

	void PropagateCamera()
	{
        float dTime = Time.deltaTime;
        // When paused or frozen, smoothing still advances by real frame time clamped between 1/60
        // and 1/30 s.
        if (GameManager.instance.IsGamePaused() || dTime < Mathf.Epsilon)
        {
            dTime = Mathf.Clamp(Time.unscaledDeltaTime, 1.0f / 60.0f, 1.0f / 30.0f);
        }

		m_PrevPos = m_Transform.position;
		m_DeltaZoom = 0.0f;

        // Removes last frame's accelerometer offset before anything reads the position, so offsets
        // never accumulate. The offset is applied again at the end.
        m_Transform.position -= LastUsedAccelerometerOffset;

		// On the start screen the camera stays at the start-menu spot plus shake and accelerometer
		// offset. Velocities are zeroed, and zoom uses a milder aspect factor of 0.5, which is
		// 1.167 for 16:9.
		if (Frog.instance.GameState == Frog.GameStatus.InStartScreen)
		{
			m_vExternalMove += (Vector3)m_CamShake.SampleShake(m_fTimeSinceShake);
            m_fTimeSinceShake += Time.deltaTime; 
			m_CurrentPosition = m_StartMenuPos;
            m_Transform.position = m_CurrentPosition + AccelerometerOffset + m_vExternalMove;

            LastUsedAccelerometerOffset = AccelerometerOffset;

			m_ToadLastVelocity = new Vector3(0.0f, 0.0f, 0.0f);
			m_CurrentVelocity = new Vector3(0.0f, 0.0f, 0.0f);
            
            float fAspectRatio = (float) Screen.width / (float) Screen.height;
            float fAspectRatioDiff = (Mathf.Max(fAspectRatio / (4.0f / 3.0f), 1) - 1.0f) * 0.5f + 1;        
            m_CurrentZoom = m_BaseDefaultZoom_4by3 / fAspectRatioDiff;
			m_ZoomVelocity = 0;
			m_Camera.orthographicSize = m_CurrentZoom;

            m_KillDistanceFromCenter = Mathf.Max(m_DefaultZoom * 1.25f, m_CurrentZoom) * m_Camera.aspect;

			m_vLastExternalMove = m_vExternalMove;
			m_vExternalMove = new Vector3(0,0,0);
		}
		else
		{
			Vector3 followPos = m_FollowTarget.position;

        	Vector3 DeltaVelocity = (Vector3)Frog.instance.GetVelocity() - m_ToadLastVelocity;
			m_ToadLastVelocity = Frog.instance.GetVelocity();
			m_CurrentVelocity += DeltaVelocity * 0.0f;

            float fLimitY = -2;
            // Above y = -2 the frog sits higher on screen by 0.05 viewport units per world unit,
            // capped at 0.7, so y = 4 adds 0.3. Golden wings and caves use the plain configured
            // spot.
            if (followPos.y > fLimitY && !Frog.instance.m_GoldenWings && !Frog.instance.m_InCave)
            {
                m_CurFrogPosInCamSpace = m_FrogPosInCameraSpace;
                m_CurFrogPosInCamSpace.y += (followPos.y - fLimitY) * 0.05f;
                m_CurFrogPosInCamSpace.y = Mathf.Min(m_CurFrogPosInCamSpace.y, 0.7f);
            }
            else
            {
                m_CurFrogPosInCamSpace = m_FrogPosInCameraSpace;
            }


            // Zoom widens with the frog's height at 0.3 per unit above y = 1, clamped to 0..4, so
            // y = 4 adds 0.9.
            float fAddZoomY = (Frog.instance.m_Transform.position.y - 1.0f) * 0.3f;

            fAddZoomY = Mathf.Clamp(fAddZoomY, 0, 4.0f);

            if (Blimp.instance.IsAcivelyChasing())
            {
                // During a blimp chase the frog shifts right by up to 0.2 viewport units, ramping
                // at 0.05 per second (four seconds to full) and easing back the same way. Zoom is
                // kept at least 2 wider and the frog slightly lower.
                m_BlimpAddX = Mathf.Clamp(m_BlimpAddX + dTime * 0.05f, 0.0f, 0.2f);
                fAddZoomY = Mathf.Max(fAddZoomY, 2.0f);
                m_CurFrogPosInCamSpace.y -= 0.1f;
            }
            else
            {
                m_BlimpAddX = Mathf.Clamp(m_BlimpAddX - dTime * 0.05f, 0.0f, 0.2f);
            }

            m_CurFrogPosInCamSpace.x += m_BlimpAddX;

            float fOldVal = m_CurFrogPosInCamSpace.y;
            // Target zoom above default lowers the frog on screen by 0.025 per unit. The result is
            // limited to between 0.1 and the larger of 0.5 and the earlier value plus 0.2.
            m_CurFrogPosInCamSpace.y -= (m_TargetZoom - m_DefaultZoom) * 0.025f;
            m_CurFrogPosInCamSpace.y = Mathf.Clamp(m_CurFrogPosInCamSpace.y, 0.1f, Mathf.Max(0.5f, fOldVal + 0.2f));
            
            Vector3 newFollowTarget = m_Camera.ViewportToWorldPoint(m_CurFrogPosInCamSpace);

            Vector3 diff = newFollowTarget - followPos;

            diff.z = 0;

            Vector3 desired = transform.position - diff;
            
            // The camera floor rises by half the extra zoom. With a target 2 above default and no
            // height zoom, the floor is 1.5 and desired y is held at 1.7 or more.
            m_LimitY = 0.5f + ((m_TargetZoom + fAddZoomY) - m_DefaultZoom) * 0.5f;
			if (Frog.instance.m_InUnderWater)
			{
				m_LimitY = -400;
			}

            if (desired.y < m_LimitY + 0.2f)
            {
                desired.y = m_LimitY + 0.2f;
            }

            // Later checks overwrite desired.y, so the cave height wins over underwater, and
            // underwater wins over golden wings.
            if (Frog.instance.m_GoldenWings)
            {
                fAddZoomY *= 0.65f;
                desired.y = 20.0f;
            }

            if (Frog.instance.m_InUnderWater)
            {
                desired.y = -35;
            }

            if (Frog.instance.m_InCave)
            {
                // In caves the damping grows from 0.4 to 0.6 as camera y goes from 10 to 20, so y
                // = 15 gives 0.5.
                float fDepth = transform.position.y - 10.0f;
                fDepth = Mathf.Clamp(fDepth, 0.0f, 10.0f) / 10.0f;
                m_FollowDamping = 0.4f + fDepth * 0.2f;

                desired.y = 22.5f;
                fAddZoomY = 0.0f;
            }
            else
            {
                m_FollowDamping = 0.8f;
            }

            // The camera never goes left of x = 0. Leftward velocity is dropped so SmoothDamp does
            // not keep pushing against the limit.
            if (desired.x < 0)
            {
                desired.x = 0;
                m_CurrentVelocity.x = Mathf.Max(m_CurrentVelocity.x, 0.0f);
            }

			// This frame's shake plus any MoveCamera offset is collected here. The previous
			// frame's offset comes out of m_CurrentPosition first, so each offset lasts one frame
			// and only the plain path is smoothed.
			m_vExternalMove += (Vector3)m_CamShake.SampleShake(m_fTimeSinceShake);
            m_fTimeSinceShake += Time.deltaTime; 

			m_CurrentPosition -= m_vLastExternalMove;
			
            float fAccelerationCoeff = 1.0f;

            // The smooth-time factor eases from 2 to 0.5 over the first 1.25 s of play, then back
            // up to 1 over the next 1.25 s. With damping 0.8 the smooth time starts at 1.6 s.
            float fDampTimeAfterJump = Frog.instance.GetTimeSinceStartOfGame() * 0.8f;
            if (fDampTimeAfterJump > 1.0f)
            {
                fDampTimeAfterJump = Mathf.Clamp01(fDampTimeAfterJump - 1.0f);
                fAccelerationCoeff = Mathf.SmoothStep(0.5f, 1.0f, fDampTimeAfterJump);
            }
            else
            {
                fAccelerationCoeff = Mathf.SmoothStep(2.0f, 0.5f, fDampTimeAfterJump);
            }

			if (Frog.instance.IsDead())
            {
				// While the frog is dead the target is the current position, so the camera only
				// bleeds off its remaining velocity.
				m_CurrentPosition = Vector3.SmoothDamp(m_CurrentPosition, m_CurrentPosition, ref m_CurrentVelocity, m_FollowDamping, float.MaxValue, dTime) + m_vExternalMove;
				m_vLastExternalMove = m_vExternalMove;
				m_vExternalMove = new Vector3(0,0,0);
            }
            else
			{
				float fPrev = m_CurrentZoom;

				float fAddZoomY2 = (Frog.instance.m_ToadSkillJumpScaleCoeff - 1.0f) * 10.0f;
				if (Frog.instance.m_InUnderWater || Frog.instance.m_InCave)
				{
					fAddZoomY2 = 0;
				}

                // Zoom aims at the target plus the skill-jump and height extras, with a smooth
                // time of three times the follow damping times the zoom rate. A skill coefficient
                // of 1.1 adds 1 unit.
                m_CurrentZoom = Mathf.SmoothDamp(m_CurrentZoom, m_TargetZoom + fAddZoomY2 + fAddZoomY, ref m_ZoomVelocity, m_FollowDamping * 3 * m_ZoomFollowRate, float.MaxValue, Time.deltaTime);
                m_Camera.orthographicSize = m_CurrentZoom;
                m_KillDistanceFromCenter = Mathf.Max(m_DefaultZoom * 1.25f, m_CurrentZoom) * m_Camera.aspect;

                m_CurrentPosition = Vector3.SmoothDamp(m_CurrentPosition, desired + new Vector3(0, 0, 0), ref m_CurrentVelocity, m_FollowDamping * fAccelerationCoeff, float.MaxValue, dTime) + m_vExternalMove;

                m_vLastExternalMove = m_vExternalMove;
				m_vExternalMove = new Vector3(0,0,0);

				// Zoom change for this frame, which GetDeltaMovement removes from the vertical
				// parallax.
				m_DeltaZoom += m_CurrentZoom - fPrev;
			}
        }
        m_Transform.position = m_CurrentPosition + AccelerometerOffset;
        LastUsedAccelerometerOffset = AccelerometerOffset;
	}

	public void MoveCamera(Vector3 vOffset)
	{
		m_vExternalMove = vOffset;
	}

	/// <summary>
	/// Per-frame parallax movement: x as moved, y minus the zoom change and scaled by
	/// YParallaxRatio, z zeroed. Moving up 1 while zoom grows 0.2 gives y = 0.8 * 0.75 = 0.6.
	/// </summary>
	Vector3 GetDeltaMovement()
	{
		Vector3 diff = (m_Transform.position - m_PrevPos);

		diff.y -= m_DeltaZoom;

		diff.y *= YParallaxRatio;
		diff.z *= 0;

		return diff;
	}

	/// <summary>
	/// Gives the previous frame's height with the zoom excess removed and scaled, with x and z
	/// zero. At y = 5 after moving up 1, with zoom 2 above default, y = (5 - 1 - 2) * 0.75 = 1.5.
	/// </summary>
	Vector3 GetTotalDeltaMovement()
	{
		Vector3 deltaMovement = (m_Transform.position - m_PrevPos);

		Vector3 diff =  m_Transform.position;

		diff.x *= 0;
		diff.y = (diff.y - deltaMovement.y - (m_CurrentZoom - m_DefaultZoom)) * YParallaxRatio;
		diff.z *= 0;

		return diff;
	}

    float updateInterval = 0.5F;
    /// <summary>
    /// Averages per-frame rates (1 / unscaled frame time) over each 0.5 s window and shows the mean
    /// with two decimals.
    /// </summary>
    void UpdateFPS()
    {
        if (m_FPSText == null)
        {
            return;
        }

        timeleft -= Time.unscaledDeltaTime;
        accum += 1.0f / Time.unscaledDeltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fFps = accum / frames;

            m_FPSText.text = System.String.Format("{0:F2} FPS ", fFps);

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }

    float timeleft;
    float accum;
    int frames=0;
}
