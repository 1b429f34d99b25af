/*
 * Shows the current level's mission list on a world-placed canvas that fades in after each reset
 * and fades out once it has scrolled behind the camera; game over and pause recentre it and change
 * its title. Start hooks Reset, Pause and OnGameOver to frog, game manager and save-load events,
 * and caches two sorting layer IDs. Reset and OnGameOver clear the timers and per-text faders,
 * then call FillupText to write the mission names. Update drives everything by comparing
 * m_fTimeSinceReset with m_fFadeOutTime, staggering each text's fade-in or fade-out and drawing
 * lines over completed missions.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameMissionView : MySingleton<InGameMissionView> {
	#region Texts
	public Text Level                   ;
	public Text[]  Missions             ;
	public Image[] MissionLines         ;
	
	private float m_fTimeSinceReset     ;
	private Vector3 m_StartingPos	    ;
	private CanvasGroup m_CanvasGroup   ;
	private float m_CanvasAlpha         ;
	private Canvas m_Canvas			    ;
	private int m_sortID_Elements	    ;
	private int m_sortID_UI			    ;
	
	/// <summary>
	/// Mission components of the current level, filled by FillupText; Update indexes it in step
	/// with Missions and MissionLines.
	/// </summary>
	private BaseMission[] m_CurMissions	;
	/// <summary>
	/// Seconds since reset at which fade-out begins; float.MaxValue means no fade-out is scheduled,
	/// so Update stays in its fade-in branch.
	/// </summary>
	private float m_fFadeOutTime = float.MaxValue;
	#endregion


	// Use this for initialization
	void Start () {
		m_StartingPos = transform.position;
		
		Frog.OnSceneReset              += new Frog.SceneReset(Reset);
		GameManager.OnPauseClick       += new GameManager.PauseClick(Pause);
		SaveGame.OnLoad                += new SaveGame.PostLoadAction(Reset);
		Frog.OnPreGameOver             += new Frog.GameOverDelegae(OnGameOver);
		
		m_CanvasGroup = GetComponent<CanvasGroup>();

		m_Canvas = GetComponent<Canvas>();
		// The layer name is set only to read back its ID; the canvas ends up on "Elements", and
		// Update later switches between the two cached IDs.
		m_Canvas.sortingLayerName = "Overlay UI";
		m_sortID_UI = m_Canvas.sortingLayerID;
		m_Canvas.sortingLayerName = "Elements";
		m_sortID_Elements = m_Canvas.sortingLayerID;

		Reset();
	}

	private void OnDestroy()
	{
		Frog.OnSceneReset              -= new Frog.SceneReset(Reset);
		GameManager.OnPauseClick       -= new GameManager.PauseClick(Pause);
		SaveGame.OnLoad                -= new SaveGame.PostLoadAction(Reset);
		Frog.OnPreGameOver             -= new Frog.GameOverDelegae(OnGameOver);
	}

	private void Pause(bool bPause)
	{
		int layer;

		if(bPause)
		{
			layer = LayerMask.NameToLayer("UI");
			// Pausing reuses the game-over layout, which recentres the panel on the camera.
			OnGameOver();
		}
		else
		{
			// Unpausing moves the panel 1000 units left of the camera, and a fade-out time of 0
			// makes Update start fading it out on the next frame.
			transform.position = new Vector3(FrogCamera.instance.transform.position.x - 1000, transform.position.y, 0);
			layer = LayerMask.NameToLayer("InGameUI");
			m_fFadeOutTime = 0f;
		}

		gameObject.layer = layer;

		// Only direct children get the new layer; deeper descendants keep theirs.
		foreach ( Transform child in transform )
		{
			child.gameObject.layer = layer;
		}
	}

	private void Reset()
	{
		transform.position = m_StartingPos;
		// The parallax component is re-initialised after the position is restored, so it starts
		// from the panel's starting position.
		GetComponent<ParallaxSprite>().Init();

		m_fFadeOutTime = float.MaxValue;
		m_fTimeSinceReset = 0f;
		m_CanvasAlpha = 0f;
		Level.GetComponent<TextFader>().Reset();
		for(int i=0; i < Missions.Length; i++)
		{
			TextFader TF = Missions[i].GetComponent<TextFader>();
			TF.Reset();
		}

		FillupText();
	}

	void FillupText(bool bGameOver = false)
	{
		int CurLevel = MissionsManager.instance.m_CurrentLevelIndex;

		if(bGameOver)
		{
			Level.text = "Back to the castle it is";
		}
		else
		{
			Level.text = "Level "+CurLevel+" - Missions";
		}

		// A paused game overrides either title set above.
		if(GameManager.instance.IsGamePaused())
		{
			Level.text = "Game Paused";
			Level.fontSize = 38;
		}
		else
		{
			Level.fontSize = 38;
		}
		
		// Text slots beyond the mission count are blanked; endurance missions get their progress
		// appended, as in "Name (40%)".
		m_CurMissions = MissionsManager.instance.m_arrLevels[CurLevel].GetComponents<BaseMission>();
		for(int i=0; i < Missions.Length; i++)
		{
			Text curText = Missions[i];
			
			if(i < m_CurMissions.Length)
			{
				BaseMission Mission = m_CurMissions[i];
				curText.text = Mission.GetDisplayName();
				if(Mission.m_Endurance == true)
				{
					curText.text += " (" + Mission.GetProgress() + "%)";
				}
			}
			else
			{
				curText.text = string.Empty;
			}
		}
	}

	private void OnGameOver()
	{
		// Recentres horizontally on the camera so the panel is visible at game over.
		transform.position = new Vector3(FrogCamera.instance.transform.position.x, transform.position.y, 0);
		m_fTimeSinceReset = 0f;
		m_CanvasAlpha = 0f;
		
		m_fFadeOutTime = float.MaxValue;
		m_fTimeSinceReset = 0f;
		Level.GetComponent<TextFader>().Reset();
		for(int i=0; i < Missions.Length; i++)
		{
			TextFader TF = Missions[i].GetComponent<TextFader>();
			TF.Reset();
		}

		FillupText(true);
	}

	void UpdateWhenDead()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		// While the frog is dead or the game is paused, the canvas draws on the overlay layer;
		// otherwise on "Elements".
		if ( Frog.instance.IsDead() || GameManager.instance.m_bGameIsPaused)
		{
			UpdateWhenDead();
			if ( m_Canvas.sortingLayerID != m_sortID_UI )
			{
				m_Canvas.sortingLayerID = m_sortID_UI;
			}
		}
		else
		{
			if (m_Canvas.sortingLayerID != m_sortID_Elements)
			{
				m_Canvas.sortingLayerID = m_sortID_Elements;
			}
		}
		
		// Fade-out stagger: the level title fades at 0.5 s past the fade-out time and mission i at
		// 0.67*(i+1) s, so i=0 at 0.67 s and i=2 at 2.01 s.
		if(m_fTimeSinceReset > m_fFadeOutTime)
		{
			m_CanvasAlpha -= Time.unscaledDeltaTime;
			
			if(m_fTimeSinceReset > m_fFadeOutTime + 0.5f)
				Level.GetComponent<TextFader>().StartFadeOut();
			
			for(int i=0; i < Missions.Length; i++)
			{
				TextFader TF = Missions[i].GetComponent<TextFader>();
				if(m_fTimeSinceReset > 0.67f*(i+1) + m_fFadeOutTime)
				{
					TF.StartFadeOut();
				}
				// nice text fade-out
				if(TF.IsVisible() == true)
				{
					float FadeAmount = TF.GetFadeAmount();
					// Pulse while fading: FadeAmount 0.5 gives SmoothStep(1) and scale 1.025,
					// while FadeAmount 0 or 1 gives scale 1.
					float fScale = 1f + 0.025f* Mathf.SmoothStep(0.0f,1.0f,(1.0f - Mathf.Abs(0.5f-FadeAmount)*2.0f));
					Missions[i].transform.localScale = new Vector3(fScale,fScale,1);
					
					// Completed missions get a 16-high line matching the text's width and alpha.
					if(i < m_CurMissions.Length && m_CurMissions[i].m_Completed == true)
					{
						MissionLines[i].enabled = true;
						
						Color lineColor = MissionLines[i].color;
						lineColor.a = Missions[i].color.a; 
						MissionLines[i].color = lineColor;
						MissionLines[i].rectTransform.sizeDelta = new Vector2(Missions[i].rectTransform.rect.width,16);
						
					}
					else
					{
						MissionLines[i].enabled = false;
					}
				}
			}
		}
		else
		{
			m_CanvasAlpha += Time.unscaledDeltaTime;
			
			if(Level.GetComponent<TextFader>().IsVisible() == false)
				Level.GetComponent<TextFader>().ResumeFadeIn();
			for(int i=0; i < Missions.Length; i++)
			{
				TextFader TF = Missions[i].GetComponent<TextFader>();
				// Fade-in stagger: mission i starts after 1+0.33*(i+1) s, so i=0 at 1.33 s and i=1
				// at 1.66 s.
				if(TF.IsVisible() == false)
					if(m_fTimeSinceReset > 0.33f * (i+1) + 1f)
					TF.ResumeFadeIn();
				if(TF.IsVisible() == true)
				{
					float FadeAmount = TF.GetFadeAmount();
					float fScale = 1f + 0.025f* Mathf.SmoothStep(0.0f,1.0f,(1.0f - Mathf.Abs(0.5f-FadeAmount)*2.0f));
					Missions[i].transform.localScale = new Vector3(fScale,fScale,1);
				}
				if(i < m_CurMissions.Length && m_CurMissions[i].m_Completed == true)
				{
					MissionLines[i].enabled = true;
					
					Color lineColor = MissionLines[i].color;
					lineColor.a = Missions[i].color.a; 
					MissionLines[i].color = lineColor;
					MissionLines[i].rectTransform.sizeDelta = new Vector2(Missions[i].rectTransform.rect.width,16);
				}
				else
				{
					MissionLines[i].enabled = false;
				}
			}
			
			// Start fading out once we are too far offscreen
			float cameraX = FrogCamera.instance.m_Transform.position.x;
			// The left edge of the view is camera x minus half the view width
			// (orthographicSize*aspect); once the panel passes it, fade-out is scheduled for now.
			float minPosition = cameraX - FrogCamera.instance.m_Camera.orthographicSize*
									FrogCamera.instance.m_Camera.aspect;
			if(transform.position.x < minPosition)
			{
				m_fFadeOutTime = m_fTimeSinceReset;
			}
		}
		
		// Unscaled time and the clamp mean the canvas fades fully in or out in about one second,
		// whatever Time.timeScale is.
		m_CanvasAlpha = Mathf.Clamp01(m_CanvasAlpha);
		m_CanvasGroup.alpha = m_CanvasAlpha;
		m_fTimeSinceReset += Time.unscaledDeltaTime;
	}
}
