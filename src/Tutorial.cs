/*
 * Runs the in-game teaching: a first-run coroutine that locks hopping and jumping until the player
 * eats a bug and reaches a set game progress, and tooltips and demos for the tongue, wings and
 * balloon that start from the frog's current state. Static events for tongue use, bug eaten and
 * scene reset feed counters that the coroutines poll each frame. Update repositions a bug trigger
 * collider, advances timers and decides when a tooltip or demo starts. m_bToolTipShowing is the
 * shared gate: each tooltip coroutine sets it before its first yield and clears it after fading
 * out, so Update and BugInTrigger never start a second one on top. Demos pause the game with a
 * pause reason and fade on unscaled time so they still animate while paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
	
	/// This private part contains data variables that tutorial uses so it doesn't confuse 
	/// the other game code and its parameters.
	
	// Single instance thingy
	public static Tutorial instance = null;
	
	// local data
	private	int				m_NumUsedTongue;
	/// <summary>
	/// Incremented by the static event handlers and zeroed by OnSceneReset and ShowFirstTutorial;
	/// the swipe coroutines snapshot the tongue count and wait for it to change.
	/// </summary>
	private int				m_NumBugsEaten;
	
	// all the other public parameters :
	public bool 		m_ShowFirstTutorial = false;
	public bool			m_ToadCanHop;							// can toad hop ?
	public bool			m_ToadCanJump;							// can toad jump ?
	public bool 		m_Complete;								// did we show the whole animation ?
	public int			m_TutTapCounter;						// used to trigger text animation in tutorial - set in code not xls directly !
	public UnityEngine.UI.Text	m_FirstSwipeText;						// must go to a dialog thing...
	public UnityEngine.UI.Text	m_BugSwipeText;						// must go to a dialog thing...
	public UnityEngine.UI.Text	m_TapSuccessText;						// must go to a dialog thing...
	public UnityEngine.UI.Text	m_JumpSuccessText;						// must go to a dialog thing...
	/// <summary>
	/// Taken from the same GameObject in Awake; the tutorial panels are driven only through its
	/// bools and Play calls.
	/// </summary>
	private Animator		m_Animator;

	
	// tutorial messages :
	public CanvasGroup m_WingsToolTip;
	public CanvasGroup m_BalloonToolTip;
	public CanvasGroup m_TongueToolTip;
	public UnityEngine.UI.Image  m_WingsToolTip_Arrow;
	public UnityEngine.UI.Image  m_BalloonToolTip_Arrow;
	public UnityEngine.UI.Image  m_TongueToolTip_Arrow;
	/// <summary>
	/// Rest positions (and the wings tip's text) captured in Awake, so MidGameRestart can put each
	/// tooltip back after a demo moved it.
	/// </summary>
	private Vector3 m_KeepWingToolTipPos;
	/// <summary>
	/// Three tooltips and three arrows get identical capture in Awake and identical restore in
	/// MidGameRestart, so adding a tooltip needs both places updated.
	/// </summary>
	private Vector3 m_KeepBalloonToolTipPos;
	private Vector3 m_KeepTongueToolTipPos;
	private float m_KeepWingToolTipPos_ArrowY;
	private float m_KeepBalloonToolTipPos_ArrowY;
	private float m_KeepTongueToolTipPos_ArrowY;
	private string m_KeepWingToolTipText;
	
	/// <summary>
	/// Moved every frame by Update to lead the frog along its velocity.
	/// </summary>
	public Collider2D 	m_BugTriggerCollider;
	private Transform 	m_BugTriggerTransform;
	private Vector3 	m_BugTriggerCollider_RestPosition;

	/// <summary>
	/// The two in-action flags make BugInTrigger refuse to start a tongue tooltip while the main
	/// tutorial or a swipe prompt is running.
	/// </summary>
	private bool		m_bMainTutorialIsInAction;
	private bool		m_bSwipeTutorialIsInAction;
	
	/// <summary>
	/// All four thresholds are in seconds and are compared strictly (greater than) against
	/// StatsManager timers.
	/// </summary>
	public float		m_ShowTutorialAfterNoTongueOnGround;
	public float		m_ShowTutorialAfterNoTongueInAir;
	public float		m_ShowWingsToolTipAfterUnusedSeconds;
	public float		m_ShowBalloonToolTipAfterUnusedSeconds;
	
	/// <summary>
	/// Set by the demo coroutines and the tongue tooltip but not by ShowToolTip, so it marks only
	/// tips that pause the game.
	/// </summary>
	public bool			m_bDemoShowing;

	private bool		m_bToolTipShowing;
	/// <summary>
	/// Starts at float.MaxValue so the 10-second cooldown in BugInTrigger does not block the first
	/// tongue tooltip when no first tutorial ran; adding deltaTime to MaxValue leaves it at
	/// MaxValue.
	/// </summary>
	private float		m_TimeSinceLastTutorial = float.MaxValue;
	/// <summary>
	/// Idle timer for the wings and balloon tooltips; it only grows in Update while no tooltip
	/// shows and the frog has been still for over a second, and each tooltip coroutine zeroes it.
	/// </summary>
	private float		m_fTimeSinceLastToolTip;
	private bool		m_bSecondSwipeAnimationDone = false;

	/// <summary>
	/// Captures each tooltip's rest position, arrow height and the wings text before any demo can
	/// move them; the wings tooltip must have a child named TipText with a Text component or this
	/// throws.
	/// </summary>
	private void Awake()
	{
		instance = this;
		
		m_Animator = GetComponent<Animator>();
		
		// Handlers stay subscribed to these static events and run on every raise.
		Tongue.OnTongueUsed += HandleOnTongueUsed;
		Frog.OnSceneReset += OnSceneReset;
		Bug.OnBugEaten += HandleOnBugEaten;
		
		m_KeepWingToolTipPos = m_WingsToolTip.transform.localPosition;
		m_KeepWingToolTipPos_ArrowY = m_WingsToolTip_Arrow.transform.localPosition.y;

		m_KeepBalloonToolTipPos = m_BalloonToolTip.transform.localPosition;
		m_KeepBalloonToolTipPos_ArrowY = m_BalloonToolTip_Arrow.transform.localPosition.y;

		m_KeepTongueToolTipPos = m_TongueToolTip.transform.localPosition;
		m_KeepTongueToolTipPos_ArrowY = m_TongueToolTip_Arrow.transform.localPosition.y;
		m_KeepWingToolTipText = m_WingsToolTip.transform.Find("TipText").GetComponent<Text>().text;

	}

	// Use this for initialization
	void Start ()
	{
		// Cached here, not in Awake; Update relies on both values to reset the collider each
		// frame.
		m_BugTriggerTransform = m_BugTriggerCollider.transform;
		m_BugTriggerCollider_RestPosition = m_BugTriggerTransform.localPosition;

		ShowFirstTutorial(SaveGame.instance.NeedToShowTutorial());
	}

	/// <summary>
	/// Stops TutorialMain2 by name, which only stops a copy that was started by name, as it is in
	/// this method, so calling this twice never leaves two main tutorials running.
	/// </summary>
	private void ShowFirstTutorial(bool bShow)
	{
		StopCoroutine("TutorialMain2");
		m_bMainTutorialIsInAction = false;
		m_bSwipeTutorialIsInAction = false;

		if (bShow)
		{
			m_ShowFirstTutorial = true;
			m_ToadCanHop = false;
			m_ToadCanJump = false;
			m_TutTapCounter = 0;
			
			m_NumUsedTongue = 0;
			m_NumBugsEaten = 0;
			m_Complete = false;
			
			// Zeroing this makes BugInTrigger wait at least 10 seconds into the first tutorial
			// before it can offer a tongue tooltip.
			m_TimeSinceLastTutorial = 0.0f;
			
			StartCoroutine("TutorialMain2");
		}
		else
		{
			m_ShowFirstTutorial = false;
			m_Complete = false;
			m_ToadCanHop = true; 
			m_ToadCanJump = true;
		}
	}

	/// <summary>
	/// Guards run cheapest-first and any one blocks the tooltip. The two branches cover the ground
	/// case (frog still for over 0.2 s and not charging) and the air case (mid-jump, inside a
	/// progress window).
	/// </summary>
	public void BugInTrigger(Bug b)
	{
		if (m_bMainTutorialIsInAction || m_bSwipeTutorialIsInAction || GameManager.instance.IsGamePaused())
			return;

		if (b.GetFlyType() == Bug.FlyType.ButterFly || b.GetFlyType() == Bug.FlyType.Fish)
			return;

		if (TutorialIsInappropriate())
		return;
		
		if (Frog.instance.IsInWater())
			return;

		// Cooldown of 10 seconds since the last tongue tooltip or first-tutorial start.
		if (m_TimeSinceLastTutorial < 10.0f)
			return;
		
		if (m_bToolTipShowing)
			return;
		
		if (!Frog.instance.m_Tongue.IsActive())
		{
			if (StatsManager.instance.GetTimeSinceLastTongueUse_Ground() > m_ShowTutorialAfterNoTongueOnGround &&
			    Frog.instance.IsStatic() &&
			    Frog.instance.GetTimeStatic() > 0.2f &&
			    !Frog.instance.IsCharging())
			{
				StartCoroutine(ShowTongueToolTip(m_TongueToolTip, m_TongueToolTip_Arrow));
				m_TimeSinceLastTutorial = 0.0f;
			}
		
			// The progress window shrinks as the jump grows: for m_fLastJumpSize 0.5, progress
			// must lie strictly between 0.3 and 0.8; sizes must be strictly between 0.3 and 0.9.
			if (StatsManager.instance.GetTimeSinceLastTongueUse_Air() > m_ShowTutorialAfterNoTongueInAir &&
			    Frog.instance.IsInJump() &&
			    !Frog.instance.IsAboutToJump() &&
			    !Frog.instance.IsInWater() &&
				Frog.instance.m_fLastJumpSize > 0.3f &&
				Frog.instance.m_fLastJumpSize < 0.9f &&
				Frog.instance.GetJumpProgress() > 0.2f+Frog.instance.m_fLastJumpSize*0.2f &&
				Frog.instance.GetJumpProgress() < 0.9f-Frog.instance.m_fLastJumpSize*0.2f
			    )
			
			{
				StartCoroutine(ShowTongueToolTip(m_TongueToolTip, m_TongueToolTip_Arrow));
				m_TimeSinceLastTutorial = 0.0f;
			}
		}
	}

	/// <summary>
	/// True when any condition should hide or hold back a tip. A pause whose reason is
	/// SwipeInstruction does not count, so the tongue tooltip's own pause does not end its wait; a
	/// TutorialPowerupDemo pause does count, which ends any passive ShowToolTip while a demo runs.
	/// </summary>
	public bool TutorialIsInappropriate()
	{
		bool bResult =
			Frog.instance.IsDead() ||
			(
				GameManager.instance.IsGamePaused() &&
				GameManager.instance.GetPauseReason() != GameManager.PauseReason.SwipeInstruction
			) ||
			Frog.instance.IsCharging() ||
			Frog.instance.IsAboutToJump()
			;
	
		bResult |= Blimp.instance.IsAcivelyChasing();
		bResult |= Frog.instance.m_InUnderWater;
		bResult |= Frog.instance.m_GoldenWings;
		bResult |= BugTips.instance.m_bTipIsShowing;
		bResult |= !SaveGame.instance.m_PlayerSettings.ShowTutorials;

		return bResult;
	}

	/// <summary>
	/// Stops every coroutine, then hides all three tooltips and restores their alpha, arrow colour,
	/// positions and texts. This matters because a coroutine stopped mid-demo never runs its own cleanup.
	/// </summary>
	public void MidGameRestart()
	{
		// Also stops TutorialMain2; the OnClearHistory call at the end may start it again through
		// OnSceneReset and ShowFirstTutorial, which also clears the swipe in-action flag that is
		// not reset here.
		StopAllCoroutines();
		
		m_WingsToolTip_Arrow.transform.localPosition = new Vector3(m_WingsToolTip_Arrow.transform.localPosition.x, m_KeepWingToolTipPos_ArrowY, m_WingsToolTip_Arrow.transform.localPosition.z);
		m_WingsToolTip.alpha = 0.0f;
		m_WingsToolTip.gameObject.SetActive(false);
		m_WingsToolTip_Arrow.color = Color.white;
		m_WingsToolTip.transform.localPosition = m_KeepWingToolTipPos;
		m_WingsToolTip.transform.Find("TipText").GetComponent<Text>().text = m_KeepWingToolTipText;

		m_BalloonToolTip_Arrow.transform.localPosition = new Vector3(m_BalloonToolTip_Arrow.transform.localPosition.x, m_KeepBalloonToolTipPos_ArrowY, m_BalloonToolTip_Arrow.transform.localPosition.z);
		m_BalloonToolTip.alpha = 0.0f;
		m_BalloonToolTip.gameObject.SetActive(false);
		m_BalloonToolTip_Arrow.color = Color.white;
		m_BalloonToolTip.transform.localPosition = m_KeepBalloonToolTipPos;
		// The balloon text is set to the activate term rather than a saved text, matching where
		// ShowDemoTipBalloon leaves it.
		m_BalloonToolTip.transform.Find("TipText").GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTermTranslation("ingame_tut_balloon_activate");

		m_TongueToolTip_Arrow.transform.localPosition = new Vector3(m_TongueToolTip_Arrow.transform.localPosition.x, m_KeepTongueToolTipPos_ArrowY, m_TongueToolTip_Arrow.transform.localPosition.z);
		m_TongueToolTip.alpha = 0.0f;
		m_TongueToolTip.gameObject.SetActive(false);
		m_TongueToolTip_Arrow.color = Color.white;
		// The tongue tooltip's text is never changed by its coroutine, so only its position and
		// arrow need restoring.
		m_TongueToolTip.transform.localPosition = m_KeepTongueToolTipPos;

		m_bToolTipShowing = false;
		m_bMainTutorialIsInAction = false;
		m_bDemoShowing = false;
		m_bSecondSwipeAnimationDone = false;

		OnClearHistory();
	}

	// Update is called once per frame
	void Update ()
	{
		// Resetting to the rest position first stops offsets from adding up frame after frame;
		// then a velocity of (5, 2) shifts the trigger by (0.5, 0.2) in world space.
		m_BugTriggerTransform.localPosition = m_BugTriggerCollider_RestPosition;
		m_BugTriggerTransform.position += (Vector3) (Frog.instance.GetVelocity() * 0.1f);
		
		// Uses scaled deltaTime, unlike the tooltip fades, which use unscaled time.
		m_TimeSinceLastTutorial += Time.deltaTime;
		
		if (!m_bToolTipShowing && 
		    Frog.instance.IsStatic() &&
		    Frog.instance.GetTimeStatic() > 1.0f
		    )
		{
			m_fTimeSinceLastToolTip += Time.deltaTime;
			// Once over 10 seconds the checks run every frame until a tooltip starts and zeroes
			// the timer.
			if (m_fTimeSinceLastToolTip > 10.0f)
			{
				// Wings need flaps left and balloon needs none, so these opposite flap-count tests
				// keep the two tooltips from both starting.
				if (StatsManager.instance.GetTimeWingsUnused() > m_ShowWingsToolTipAfterUnusedSeconds &&
				    Frog.instance.GetNumWingFlaps() > 0)
				{
					StartCoroutine(ShowToolTip(m_WingsToolTip, m_WingsToolTip_Arrow));
				}

				if (StatsManager.instance.GetTimeBalloonUnused() > m_ShowBalloonToolTipAfterUnusedSeconds &&
				    Frog.instance.GetNumBubbles() > 0 &&
				    Frog.instance.GetNumWingFlaps() == 0
				    )
				{
					StartCoroutine(ShowToolTip(m_BalloonToolTip, m_BalloonToolTip_Arrow));
				}
			}
		}
		
		if (!TutorialIsInappropriate() &&
		    !m_bToolTipShowing &&
		    !StatsManager.instance.WasBalloonDemoDone() &&
		    Frog.instance.GetNumBubbles() > 0 &&
		    Frog.instance.GetNumWingFlaps() == 0 &&
		    !Frog.instance.IsBalloonUp() &&
		    Frog.instance.IsInJump() &&
		    Frog.instance.m_fLastJumpSize > 0.5f
		    )
		{
			// Fires only above height 3.5 and with jump progress strictly between 0.45 and 0.55;
			// the coroutine sets m_bToolTipShowing before its first yield, so the next frame
			// cannot start a second demo.
			if (Frog.instance.m_Transform.position.y > 3.5f)
			{
				float jp = Frog.instance.GetJumpProgress();
				if (jp > 0.45f && jp < 0.55f)
				{
					StatsManager.instance.m_SessionStats.m_BalloonUseDemonstrated = true;
					StartCoroutine(ShowDemoTipBalloon(m_BalloonToolTip, m_BalloonToolTip_Arrow, true));
				}
			}
		}

		if (!TutorialIsInappropriate() && 
		    !m_bToolTipShowing &&
		    !StatsManager.instance.WasWingWaterDemoDone() &&
		    Frog.instance.GetNumWingFlaps() > 0 &&
		    Frog.instance.IsInWater() &&
		    Frog.instance.GetNumHearts() == 0 &&
		    !Frog.instance.IsAboutToJump()
		)
		{
			// The session stat is set before the coroutine starts, so it is recorded even if the
			// coroutine exits early for a missing TipText.
			StatsManager.instance.m_SessionStats.m_WingUseDemonstratedWater = true;
			StartCoroutine(ShowDemoTipWings(m_WingsToolTip, m_WingsToolTip_Arrow, true));
		}
	}
	
	
	/// <summary>
	/// Bobs an arrow with a one-second period on unscaled time, so it moves during pauses. With
	/// fArrowRange -1: timer 0 gives y = start - 1, 0.5 gives start, and near 1 gives start - 1
	/// again. Callers reset the arrow to fArrowStartY after fading out.
	/// </summary>
	private void UpdateArrowHelper(Transform arrow, float fArrowStartY, float fArrowRange, ref float fArrowTimer)
	{
		Vector3 ArrowPosKeeper = arrow.localPosition;
		
		fArrowTimer += Time.unscaledDeltaTime;
		if (fArrowTimer > 1.0f)
			fArrowTimer -= 1.0f;
		
		ArrowPosKeeper.y = fArrowStartY + (1.0f-Mathf.Sin(fArrowTimer*Mathf.PI)) * fArrowRange;
		
		arrow.localPosition = ArrowPosKeeper;
	}
	
	
	/// <summary>
	/// Balloon demo: moves the tip to a fixed spot, hides the arrow by zeroing its alpha, shows the
	/// balloon-on text and pauses with TutorialPowerupDemo. After the pause reason changes it shows
	/// the balloon-off text, waits for the balloon to drop, fades out and restores position, arrow
	/// colour and the activate text. It exits before changing anything if TipText or its Text is
	/// missing.
	/// </summary>
	private IEnumerator ShowDemoTipBalloon(CanvasGroup ToolTip, UnityEngine.UI.Image ToolTipArrow, bool bOn)
	{
		Transform text_trans = ToolTip.transform.Find("TipText");
		if (text_trans == null)
			yield break;

		Text tipText = text_trans.GetComponent<Text>();
		if (tipText == null)
			yield break;

		Vector3 keep_pos = ToolTip.transform.localPosition;
		Color keep_arrow_col = ToolTipArrow.color;
		ToolTipArrow.color = new Color(1.0f,1.0f,1.0f,0.0f);
		ToolTip.transform.localPosition = new Vector3(2.0f,-2.0f,0.0f);
		tipText.text = I2.Loc.LocalizationManager.GetTermTranslation("ingame_tut_balloon_on");

		GameManager.instance.SetGamePause(true, GameManager.PauseReason.TutorialPowerupDemo);
	
		m_bToolTipShowing = true;
		m_bDemoShowing = true;
		m_fTimeSinceLastToolTip = 0.0f;
	
		float fArrowStartY = ToolTipArrow.transform.localPosition.y;
		float fArrowRange = -1.0f;
		float fArrowTimer = 0.0f;

		ToolTip.alpha = 0.0f;
		ToolTip.gameObject.SetActive(true);
		
		UISounds.instance.PlayTipAppear(true);
		
		// Clamp01 lets alpha reach exactly 1, so the loop ends; at 60 fps each frame adds about
		// 0.05, about 20 frames in all.
		while (ToolTip.alpha < 1.0f - Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha + Time.unscaledDeltaTime * 3.0f);
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}
		
		// Code outside this method must change the pause reason; until then the demo stays on
		// screen.
		while (GameManager.instance.GetPauseReason() == GameManager.PauseReason.TutorialPowerupDemo)
		{
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}

		tipText.text = I2.Loc.LocalizationManager.GetTermTranslation("ingame_tut_balloon_off");

		// Alpha stays at full during this wait, so the off text remains readable while the balloon
		// is up.
		while (Frog.instance.IsBalloonUp())
		{
			yield return null;
		}

		UISounds.instance.PlayTipAppear(false);
		
		while (ToolTip.alpha > Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha - Time.unscaledDeltaTime * 4.0f);
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}
		
		ToolTipArrow.transform.localPosition = new Vector3(ToolTipArrow.transform.localPosition.x, fArrowStartY, ToolTipArrow.transform.localPosition.z);
		ToolTip.alpha = 0.0f;
		ToolTip.gameObject.SetActive(false);
		
		m_bToolTipShowing = false;
		m_bDemoShowing = false;
		ToolTipArrow.color = keep_arrow_col;
		ToolTip.transform.localPosition = keep_pos;
		tipText.text = I2.Loc.LocalizationManager.GetTermTranslation("ingame_tut_balloon_activate");
	}
	
	/// <summary>
	/// Pauses with SwipeInstruction and holds the tip until the tongue-used count changes, the
	/// tongue is active, or a blocker appears. It unpauses before fading out, so play resumes
	/// during the fade. Position and text are left as they are.
	/// </summary>
	private IEnumerator ShowTongueToolTip(CanvasGroup ToolTip, UnityEngine.UI.Image ToolTipArrow)
	{
		m_bSwipeTutorialIsInAction = true;
		
		// Comparing against a snapshot rather than zero means earlier tongue uses in the scene do
		// not end the prompt at once.
		int startTongueUses = m_NumUsedTongue;
		
		GameManager.instance.SetGamePause(true, GameManager.PauseReason.SwipeInstruction);
		
		m_bToolTipShowing = true;
		m_bDemoShowing = true;
		m_fTimeSinceLastToolTip = 0.0f;
		
		float fArrowStartY = ToolTipArrow.transform.localPosition.y;
		float fArrowRange = -1.0f;
		float fArrowTimer = 0.0f;
		
		ToolTip.alpha = 0.0f;
		ToolTip.gameObject.SetActive(true);
		
		UISounds.instance.PlayTipAppear(true);
		
		while (ToolTip.alpha < 1.0f - Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha + Time.unscaledDeltaTime * 3.0f);
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}
		
		while (m_NumUsedTongue == startTongueUses &&
		       !TutorialIsInappropriate() &&
		       !Frog.instance.m_Tongue.IsActive())
		{	
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}

		GameManager.instance.SetGamePause(false, GameManager.PauseReason.SwipeInstruction);
		m_bSwipeTutorialIsInAction = false;

		UISounds.instance.PlayTipAppear(false);
		
		while (ToolTip.alpha > Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha - Time.unscaledDeltaTime * 4.0f);
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}
		
		ToolTipArrow.transform.localPosition = new Vector3(ToolTipArrow.transform.localPosition.x, fArrowStartY, ToolTipArrow.transform.localPosition.z);
		ToolTip.alpha = 0.0f;
		ToolTip.gameObject.SetActive(false);
		
		m_bToolTipShowing = false;
		m_bDemoShowing = false;
	}	
	
	/// <summary>
	/// Works like ShowDemoTipBalloon but saves the current text and restores it at the end, and it
	/// only waits for the pause reason to leave TutorialPowerupDemo.
	/// </summary>
	private IEnumerator ShowDemoTipWings(CanvasGroup ToolTip, UnityEngine.UI.Image ToolTipArrow, bool bOn)
	{
		Transform text_trans = ToolTip.transform.Find("TipText");
		if (text_trans == null)
			yield break;

		Text tipText = text_trans.GetComponent<Text>();
		if (tipText == null)
			yield break;

		Vector3 keep_pos = ToolTip.transform.localPosition;
		Color keep_arrow_col = ToolTipArrow.color;
		ToolTipArrow.color = new Color(1.0f,1.0f,1.0f,0.0f);
		ToolTip.transform.localPosition = new Vector3(-2.0f,2.0f,0.0f);
		string keep_text = tipText.text;
		tipText.text = I2.Loc.LocalizationManager.GetTermTranslation("ingame_tut_use_wings");
		
		GameManager.instance.SetGamePause(true, GameManager.PauseReason.TutorialPowerupDemo);
		
		m_bToolTipShowing = true;
		m_bDemoShowing = true;
		m_fTimeSinceLastToolTip = 0.0f;
		
		float fArrowStartY = ToolTipArrow.transform.localPosition.y;
		float fArrowRange = -1.0f;
		float fArrowTimer = 0.0f;
		
		ToolTip.alpha = 0.0f;
		ToolTip.gameObject.SetActive(true);
		
		UISounds.instance.PlayTipAppear(true);
		
		while (ToolTip.alpha < 1.0f - Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha + Time.unscaledDeltaTime * 3.0f);
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}
		
		while (GameManager.instance.GetPauseReason() == GameManager.PauseReason.TutorialPowerupDemo)
		{
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}
		
		UISounds.instance.PlayTipAppear(false);

		while (ToolTip.alpha > Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha - Time.unscaledDeltaTime * 4.0f);
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			yield return null;
		}
		
		ToolTipArrow.transform.localPosition = new Vector3(ToolTipArrow.transform.localPosition.x, fArrowStartY, ToolTipArrow.transform.localPosition.z);
		ToolTip.alpha = 0.0f;
		ToolTip.gameObject.SetActive(false);
		
		m_bToolTipShowing = false;
		m_bDemoShowing = false;

		// original
		tipText.text = keep_text;
		ToolTipArrow.color = keep_arrow_col;
		ToolTip.transform.localPosition = keep_pos;
	}	
	
	/// <summary>
	/// Passive tip with no pause: it fades in at one unit per second, stays until
	/// TutorialIsInappropriate turns true (for example when the frog charges or is about to jump),
	/// then fades out at two units per second. A blocker during fade-in skips straight to fade-out.
	/// </summary>
	private IEnumerator ShowToolTip(CanvasGroup ToolTip, UnityEngine.UI.Image ToolTipArrow)
	{
		float fArrowStartY = ToolTipArrow.transform.localPosition.y;
		float fArrowRange = -1.0f;
		float fArrowTimer = 0.0f;
		ToolTip.alpha = 0.0f;
		
		m_bToolTipShowing = true;
		
		m_fTimeSinceLastToolTip = 0.0f;
		
		ToolTip.gameObject.SetActive(true);
		
		UISounds.instance.PlayTipAppear(true);
		
		while (!TutorialIsInappropriate() && 
		       ToolTip.alpha < 1.0f - Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha + Time.unscaledDeltaTime);
			
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			
			yield return null;
		}
		
		while (!TutorialIsInappropriate())
		{
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			
			yield return null;
		}
		
		UISounds.instance.PlayTipAppear(false);
		
		while (ToolTip.alpha > Mathf.Epsilon)
		{
			ToolTip.alpha = Mathf.Clamp01(ToolTip.alpha - Time.unscaledDeltaTime * 2.0f);
			
			UpdateArrowHelper(ToolTipArrow.transform, fArrowStartY, fArrowRange, ref fArrowTimer);
			
			yield return null;
		}
		
		ToolTipArrow.transform.localPosition = new Vector3(ToolTipArrow.transform.localPosition.x, fArrowStartY, ToolTipArrow.transform.localPosition.z);
		ToolTip.alpha = 0.0f;
		ToolTip.gameObject.SetActive(false);
		
		m_bToolTipShowing = false;
	}
	
	private void HandleOnBugEaten(Bug.FlyType type)
	{
		m_NumBugsEaten++;
	}
	
	private void HandleOnTongueUsed(bool bTapActivation)
	{
		m_NumUsedTongue++;
	}
	
	/// <summary>
	/// Clears completion and first-tutorial state, then runs the full scene reset, which may start
	/// the first tutorial again.
	/// </summary>
	public void OnClearHistory()
	{
		m_Complete = false;
		m_ShowFirstTutorial = false;
		OnSceneReset();		
	}
	
	/// <summary>
	/// Also runs on every Frog.OnSceneReset. It clears the four tutorial animator bools and jumps
	/// to the Start state before ShowFirstTutorial decides whether to restart TutorialMain2.
	/// </summary>
	public void OnSceneReset()
	{
		m_NumUsedTongue = 0;
		m_NumBugsEaten = 0;
		m_Animator.SetBool("Tutorial_Start", false);
		m_Animator.SetBool("Tutorial_SwipeDone", false);
		m_Animator.SetBool("Tutorial_TapDone", false);
		m_Animator.SetBool("Tutorial_AllDone", false);
		m_Animator.Play("Start");
	
		ShowFirstTutorial(SaveGame.instance.NeedToShowTutorial());
	}
	
	/// <summary>
	/// Public setter for the flag that TutorialMain waits on after the second swipe.
	/// </summary>
	public void SecondSwipeAnimationDone()
	{
		m_bSecondSwipeAnimationDone = true;
	}

	/// <summary>
	/// Swipe prompt from the ground: pauses with SwipeInstruction, holds bug b in place when it is
	/// given, plays SwipeNewIn on animator layer 4, and waits like ShowTongueToolTip before
	/// releasing everything. A null b just skips the hold and release.
	/// </summary>
	private IEnumerator TutorialSwipeFromGround(Bug b)
	{
		m_bSwipeTutorialIsInAction = true;
		
		int startTongueUses = m_NumUsedTongue;
		
		m_FirstSwipeText.text = I2.Loc.LocalizationManager.GetTermTranslation("ingame_catch_bugs");
		
		UISounds.instance.PlayTipAppear(true);

		GameManager.instance.SetGamePause(true, GameManager.PauseReason.SwipeInstruction);

		if (b != null)
			b.StayPut(true);

		m_Animator.Play("SwipeNewIn", 4);
		m_Animator.SetBool("Tutorial_SwipeDone", false);
		
		while (m_NumUsedTongue == startTongueUses &&
		       !TutorialIsInappropriate() &&
		       !Frog.instance.m_Tongue.IsActive())
		{	
			yield return null;
		}
		
		m_Animator.SetBool("Tutorial_SwipeDone", true);

		if (b != null)
			b.StayPut(false);

		UISounds.instance.PlayTipAppear(false);

		GameManager.instance.SetGamePause(false, GameManager.PauseReason.SwipeInstruction);
		m_bSwipeTutorialIsInAction = false;		
	}
	
	/// <summary>
	/// Same as TutorialSwipeFromGround, except the wait also ends when the frog lands in water, and
	/// the disappear sound plays before SwipeDone is set.
	/// </summary>
	private IEnumerator TutorialSwipeFromAir(Bug b)
	{
		m_bSwipeTutorialIsInAction = true;
		
		int startTongueUses = m_NumUsedTongue;
		
		m_FirstSwipeText.text = I2.Loc.LocalizationManager.GetTermTranslation("ingame_catch_bugs");

		UISounds.instance.PlayTipAppear(true);
		
		GameManager.instance.SetGamePause(true, GameManager.PauseReason.SwipeInstruction);
		
		if (b != null)
			b.StayPut(true);
		
		m_Animator.Play("SwipeNewIn", 4);
		m_Animator.SetBool("Tutorial_SwipeDone", false);
		
		while (m_NumUsedTongue == startTongueUses &&
		       !TutorialIsInappropriate() &&
			   !Frog.instance.m_Tongue.IsActive() &&
		       !Frog.instance.IsInWater()
		      )
		{	
			yield return null;
		}

		UISounds.instance.PlayTipAppear(false);
		
		m_Animator.SetBool("Tutorial_SwipeDone", true);
		
		if (b != null)
			b.StayPut(false);
		
		GameManager.instance.SetGamePause(false, GameManager.PauseReason.SwipeInstruction);
		m_bSwipeTutorialIsInAction = false;		
	}
	
	/// <summary>
	/// Main first-run tutorial. It spawns tutorial bugs and waits for play to start with the frog
	/// still. It then waits for the first eaten bug before unlocking movement. Next it waits until
	/// game progress reaches 1.3 with the frog still, and finally marks m_Complete.
	/// </summary>
	private IEnumerator TutorialMain2()
	{
		// wait for all assets to load and show
		
		GoogleAnalyticsV3.instance.LogEvent("InGame", "TutorialStart", "TutorialStart", 0);

		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		// Set only after the frame waits, so BugInTrigger may still start a tongue tooltip during
		// those first frames if nothing else blocks it.
		m_bMainTutorialIsInAction = true;

		m_ToadCanHop = false;
		m_ToadCanJump = false;
		
		BugGenerator.instance.GenerateTutorialBugs();

		// Both conditions must hold at once: the game state is Playing and the frog is still.
		while (Frog.instance.GameState != Frog.GameStatus.Playing ||
		       !Frog.instance.IsStatic())
		{	
			yield return null;
		}
		
		m_Animator.SetBool("Tutorial_Start", true);

		m_ToadCanHop = false;
		m_ToadCanJump = false;
		
		UISounds.instance.PlayTipAppear(true);

		// Reads the session stat rather than m_NumBugsEaten, so this does not depend on the
		// Bug.OnBugEaten subscription.
		while (StatsManager.instance.m_SessionStats.m_NumBugsEaten == 0)
		{	
			yield return null;
		}

		UISounds.instance.PlayTipAppear(true);
		
		m_Animator.SetBool("Tutorial_SwipeDone", true);

		m_ToadCanHop = true;
		m_ToadCanJump = true;
		
		// Exits only when progress is at least 1.3 and the frog is still. Meanwhile any jump
		// smaller than 1.1 times the min/max charge ratio counts as a tap; with min 0.2 and max
		// 1.0 the limit is 0.22.
		while (Frog.instance.m_fGameProgress < 1.3f ||
		       !Frog.instance.IsStatic())
		{
			if (Frog.instance.IsInJump() && 
			    Frog.instance.m_fLastJumpSize < (Frog.instance.m_MinCharge / Frog.instance.m_MaxCharge) * 1.1f)
			{
				m_Animator.SetBool("Tutorial_TapDone", true);
			}
			yield return null;
		}
	
		m_Animator.SetBool("Tutorial_AllDone", true);
		UISounds.instance.PlayTipAppear(false);
		
		// AllDone is left true while the other three bools are cleared; OnSceneReset clears
		// AllDone later.
		m_Animator.SetBool("Tutorial_Start", false);
		m_Animator.SetBool("Tutorial_SwipeDone", false);
		m_Animator.SetBool("Tutorial_TapDone", false);

		
		// Done with the tutorial -> make sure we are not displaying it next time :
		m_Complete = true;
		m_ToadCanHop = true;
		m_bMainTutorialIsInAction = false;
		
		GoogleAnalyticsV3.instance.LogEvent("InGame", "TutorialEnd", "TutorialEnd", 0);
	}
	
	/// <summary>
	/// Step-by-step tutorial driven by its own animator bools: first swipe until one tongue use, a
	/// 2-second scaled wait with tutorial bugs spawned, second swipe until a bug is eaten and
	/// SecondSwipeAnimationDone is called, then a tap phase fed by m_TutTapCounter, then a jump
	/// phase ending at game progress 1.3.
	/// </summary>
	private IEnumerator TutorialMain()
	{
		m_ToadCanHop = false;
		m_ToadCanJump = false;
		
		while (Frog.instance.GameState != Frog.GameStatus.Playing ||
		       !Frog.instance.IsStatic())
		{	
			yield return null;
		}
		
		// first swipe tutorial
		m_Animator.SetBool("ShowFirstSwipe", true);
		
		// Code will automatically pause game for the tutorial		
		while (m_NumUsedTongue < 1)
		{	
			yield return null;
		}
		
		m_Animator.SetBool("FirstSwipeSuccess", true);
		yield return null;
		
		m_FirstSwipeText.text = "Good";
		BugGenerator.instance.GenerateTutorialBugs();
		yield return new WaitForSeconds(2);
		
		// second swipe tutorial
		m_Animator.SetBool("ShowSecondSwipe", true);
		
		// Code will automatically pause game for the tutorial		
		while (m_NumBugsEaten == 0)
		{	
			yield return null;
		}
		
		m_Animator.SetBool("SecondSwipeSuccess", true);
		yield return null;
		
		m_BugSwipeText.text = "Yum!";
		
		while (!m_bSecondSwipeAnimationDone)
		{	
			yield return null;
		}
		
		m_ToadCanHop = true;
		
		// enter tap tutorial
		int LastTapCounter = 0;
		float fTimeSinceFeedback = 0.0f;
		
		// Each change of m_TutTapCounter, which is set outside this method, picks a feedback text
		// for values 1 to 4 and ends the loop at 5 or more. A jump from 2 straight to 5 skips the
		// texts in between, and a counter already above 0 on entry counts as a change at once.
		while (true)
		{
			while (m_TutTapCounter == LastTapCounter)
			{
				yield return null;
			}
			
			LastTapCounter = m_TutTapCounter;
			
			switch (m_TutTapCounter)
			{
			case 1: m_TapSuccessText.text = "Nice!"; break;
			case 2: m_TapSuccessText.text = "That's it"; break;
			case 3: m_TapSuccessText.text = "Keep going"; break;
			case 4: m_TapSuccessText.text = "One more"; break;
			}
			
			if (m_TutTapCounter >= 5)
				break;
			
			fTimeSinceFeedback = 0.0f;
			while (fTimeSinceFeedback < 1.0f)
			{
				// Grows the text from half to full size over one scaled second; at 0.5 s the scale
				// is 0.75.
				m_TapSuccessText.transform.localScale = new Vector3(0.5f + fTimeSinceFeedback * 0.5f, 0.5f + fTimeSinceFeedback * 0.5f, 1);
				fTimeSinceFeedback += Time.deltaTime;
				yield return null;
			}
			
			m_TapSuccessText.text = "Tap anywhere to hop";	
		}	
		
		m_Animator.SetBool("TapFinish", true);
		
		// The tap phase is over, so hopping locks and jumping unlocks for the jump step; both are
		// unlocked again once it completes.
		m_ToadCanHop = false;
		m_ToadCanJump = true;
		
		//enter jump tutorial
		m_Animator.SetBool("SecondClickShow", true);
		
		while (Frog.instance.m_fGameProgress < 1.3f ||
		       !Frog.instance.IsStatic())
		{	
			yield return null;
		}	
		
		m_Animator.SetBool("SecondClickSuccess", true);
		yield return null;
		m_JumpSuccessText.text = "Sweet!";
		
		
		// Done with the tutorial -> make sure we are not displaying it next time :
		m_Complete = true;
		m_ToadCanHop = true;
		m_ToadCanJump = true;
	}
}
