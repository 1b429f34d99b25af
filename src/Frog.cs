/*
 * Drives the player toad as a singleton. Each frame, Update reads ToadController input and runs
 * jump charging and release, the powerups (wings, balloon, hearts, line of sight), the cave and
 * underwater sections, water entry and game progress. FixedUpdate applies the queued jump impulse,
 * buoyancy and drag, the carry on moving platforms, and the torque that keeps the toad upright.
 * The collision callbacks set m_CollidingPlatform, which most of the logic keys on, and Update
 * drops it after 0.2 s of lost contact. A jump passes from Update to FixedUpdate to LateUpdate
 * through m_bAddForce and m_bJustAddedForce. GameState moves from InStartScreen through
 * PreStartPlaying to Playing, KillFrog sets Dead_Or_In_Menu, and Restart goes back to the start
 * screen; static events tell other systems about each step.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Assets.SimpleAndroidNotifications;


/// <summary>
/// MySingleton&lt;Frog&gt; supplies the static instance that this class and GetMainFrog use to
/// reach the one toad.
/// </summary>
public class Frog : MySingleton<Frog>
{
	/// <summary>
	/// When set, Update shifts the transform forward by extrapolated motion for rendering, and
	/// EndOfFrameUpdate takes that shift back out before physics runs again.
	/// </summary>
	public bool							m_UsePhysicsSmoothing;
	/// <summary>
	/// Render time not yet covered by a physics step: Update adds Time.deltaTime and FixedUpdate
	/// subtracts Time.fixedDeltaTime.
	/// </summary>
	private float						m_fCurPhysicsSmoothingDeltaTime;
	/// <summary>
	/// Render-only displacement added to the transform in Update; EndOfFrameUpdate removes it and
	/// resets it to zero.
	/// </summary>
	private Vector3						m_vCurPhysicsSmoothingOffset = new Vector3(0,0,0);

	public delegate void SceneReset();
    public static event SceneReset OnSceneReset;
    /// <summary>
    /// OnPreGameOver and then OnGameOver fire from KillFrog before GameState changes;
    /// OnStartEndGameMenu fires 2.5 s later from EndOfGameSequence.
    /// </summary>
    public delegate void GameOverDelegae();
    public static event GameOverDelegae OnPreGameOver;
    public static event GameOverDelegae OnGameOver;
    public static event GameOverDelegae OnStartEndGameMenu;
    public delegate void WingFlapped();
    public static event WingFlapped OnWingFlap;
	/// <summary>
	/// Receives the balloon state after it changes: true when it inflates, false when it pops.
	/// </summary>
	public delegate void BubbleChanged(bool NewBubbleState);
	public static event BubbleChanged OnBubbleChanged;
	public delegate void LandInWater();
	public static event LandInWater OnLandInWater;
	/// <summary>
	/// JumpNormalizedStrength is m_ChargingTime / m_MaxCharge, clamped so it lies between
	/// m_MinCharge / m_MaxCharge and 1.
	/// </summary>
	public delegate void JumpFromPlatform(Platform p, float JumpNormalizedStrength);
	public static event JumpFromPlatform OnJumpFromPlatform;
	public delegate void LandOnPlatform(Platform p);
	public static event LandOnPlatform OnLandOnPlatform;
	public delegate void KickByCroc();
	public static event KickByCroc OnKickByCroc;

	/// <summary>
	/// KillFrog stores the cause in m_LastDeathType, and EndOfGameSequence reads it back.
	/// </summary>
	public enum DeathTypes
	{
		Crocodile = 0,
		Owl = 1,
		NightOwl = 2,
		Blimp = 3
	}
	public DeathTypes m_LastDeathType;

	/// <summary>
	/// Restart sets InStartScreen; PressStartSequence sets PreStartPlaying; the end of the next
	/// Update turns that into Playing; KillFrog sets Dead_Or_In_Menu.
	/// </summary>
	public enum GameStatus
	{
		WaitForLoad = 0,
		InStartScreen = 1,
		PreStartPlaying = 2,
		Playing = 3,
		Dead_Or_In_Menu = 4,
	}
	public GameStatus GameState = GameStatus.InStartScreen;

	/// <summary>
	/// CancelJump clears this so a button that is still held cannot start a new charge. Releasing
	/// the button while static sets it again, and so does being airborne without holding.
	/// </summary>
	[HideInInspector]
	public bool m_PreLandingJumpChargeAllowed = true;
	/// <summary>
	/// A value of -1 means the timer is stopped. Zero or more counts seconds since contact with
	/// m_CollidingPlatform was lost, and Update releases the platform once this passes 0.2.
	/// </summary>
	private float m_TimeSinceLostCollision = -1.0f;
    public Transform		m_Transform;
    public Rigidbody2D	m_RigidBody2D;
    public Collider2D	m_Collider2D;

	public PuppetFrog m_PuppetFrog;

	/// <summary>
	/// The fragment of a broken platform the toad rides on. LateUpdate rebuilds the toad's pose
	/// from the two relative fields below.
	/// </summary>
	private GameObject m_BrokenBit;
	private Quaternion m_ToadRelativeRotation_ToBrokenBit;
	private Vector3 m_ToadRelativePosition_ToBrokenBit;

	public static Frog GetMainFrog()
	{
		return Frog.instance;
	}

	public int GetNumPanics() { return m_PanicPowerup; }
	public int GetNumWingFlaps() { return m_WingsPowerup; }
	public int GetNumBubbles() { return m_BubblePoweups; }
	public int GetNumSeeLineOfSight() { return m_SeeLineOfSight; }
	public int GetNumHearts() { return m_NumHeartPowerups; }
	/// <summary>
	/// Also true while the balloon is up, because a press at that point pops it.
	/// </summary>
	public bool HasActivatablePowerup() { return m_WingsPowerup > 0 || m_BubblePoweups > 0 || m_bInBubble; }
	public bool IsBalloonUp() { return m_bInBubble; }
	public bool IsCharging() { return m_bCharging; }
	public bool IsFallingToDeath() { return m_bFallToDeath; }
	public bool IsStatic() { return m_bStatic; }
	/// <summary>
	/// True within one unit above m_fDeathY, or anywhere below it.
	/// </summary>
	public bool IsAboutToDie() { return m_Transform.position.y < m_fDeathY + 1; }
	/// <summary>
	/// Requires the land-in-water event to have fired, which Update does only after 0.2 s in water
	/// without a platform.
	/// </summary>
	public bool IsInWater() { return m_bInWater && m_bLandInWaterTriggered; }
	public bool IsInJump() { return m_bJumping; }
	/// <summary>
	/// True from the frame a jump is queued until the LateUpdate after FixedUpdate applied it.
	/// </summary>
	public bool IsAboutToJump() { return m_bAddForce || m_bJustAddedForce; }
	public bool HadFirstLand() { return GameState == GameStatus.Playing && m_bHadFirstLand; }
	public bool IsDead() { return GameState == GameStatus.Dead_Or_In_Menu; }
	public bool InStartScreen() { return GameState == GameStatus.InStartScreen; }

	public int GetHighScore()
	{
		return HighScore;
	}

	public void SetHighScore(int hs)
	{
		HighScore = hs;
	}

	/// <summary>
	/// Wraps the sprite index into a 12-frame cycle; for example, index 27 gives frame 3.
	/// </summary>
	public int GetNormalFrogFrame()
	{
		return CurFrogSpriteIndex % 12;
	}

	/// <summary>
	/// Resets every skill value to the defaults and then overrides some of them for the selected
	/// toad; an index outside 0 to 3 keeps the defaults. For example, the blue toad gets a max
	/// charge of 1.25, a jump scale coefficient of 1.1 and a balloon down coefficient of -10. The
	/// tongue speed is pushed to m_Tongue last, so it always matches the chosen toad.
	/// </summary>
	public void DeterminToadSkills()
	{
		int cur_toad_index = SaveGame.instance.m_PlayerSettings.SelectedToad;

        m_MaxCharge = 1.5f;

		m_ToadSkillJumpScaleCoeff = 1f;
		m_ToadSkillShotPreviewCoeff = 0.015f;
		m_ToadSkillWingFlapCoeff = 0.5f;
		m_ToadSkillBalloonDownCoeff = -8f;
		m_ToadSkillTongueSpeed = 1f;

		switch (cur_toad_index)
		{
			case 0: //Green toad. Nothing special
			default:
				break;
			case 1: //Red toad
				m_ToadSkillJumpScaleCoeff = 1.05f;
				m_ToadSkillShotPreviewCoeff = 0.012f;
				m_ToadSkillWingFlapCoeff = 0.65f;
				break;
			case 2: //Blue toad
				m_MaxCharge = 1.25f;
				m_ToadSkillJumpScaleCoeff = 1.1f;
				m_ToadSkillShotPreviewCoeff = 0.008f;
				m_ToadSkillBalloonDownCoeff = -10f;
				break;
			case 3: //Golden toad. Fast tongue
				m_MaxCharge = 1f;
				m_ToadSkillJumpScaleCoeff = 1.15f;
				m_ToadSkillShotPreviewCoeff = 0f;
				m_ToadSkillTongueSpeed = 1.5f;
				break;
		}
		m_Tongue.TongueSpeed = m_ToadSkillTongueSpeed;
	}
    
    public float GetWidth() { return m_CollisionWidth; }

    public Vector2 GetVelocity() { return m_Velocity; }

	public float GetTimeStatic() { return m_fStaticTime; }

	/// <summary>
	/// Adds two hearts and five wings, refreshing the HUD after each change. These additions are
	/// not clamped to 10 as they are in FrogEatsFly. It also zeroes the menu's session restart
	/// counter.
	/// </summary>
	public void GetFreeHearts()
	{
		m_NumHeartPowerups++;
		HUD.instance.UpdateHearts(m_NumHeartPowerups);
		m_NumHeartPowerups++;
		HUD.instance.UpdateHearts(m_NumHeartPowerups);

		m_WingsPowerup += 5;
		HUD.instance.UpdateWings(m_WingsPowerup);

		HUD.instance.GetComponent<Menu>().m_session_restart_counter = 0;//no ads
	}

	/// <summary>
	/// Teleports the toad to y = 30 with zero velocity and activates the cave section. The cave
	/// branch of Update then counts m_TimeInCave and exits once the toad falls below y = 14.
	/// </summary>
	private void FrogWentIntoCave()
	{
		m_FirstLandInCave = true;
		m_InCave = true;
		m_TimeInCave = 0;
		m_CaveSection.SetActive(true);
		transform.position = new Vector3(transform.position.x, 30f, 0);
		m_RigidBody2D.velocity = new Vector2(0f, 0f);
		// The platform being left has its collision disabled before every platform reference is
		// cleared, so nothing stays attached across the teleport.
		if (m_CollidingPlatform != null)
		{
			m_CollidingPlatform.GetComponent<Platform>().DisableCollision();
		}
		m_CollidingPlatform = null;
		m_PrevPlatform = null;
		m_EnteredCaveThisGo = true;

		MusicManager.instance.PlayGeneralClip(ToadSounds.instance.EnterCave);
	}

	/// <summary>
	/// Refills the balloons to 5 and records m_UnderWaterStartDistance, which opens the
	/// 10-progress-unit window in which Update lets the balloon be popped. It then moves the toad
	/// to y = -30 with a small downward velocity.
	/// </summary>
	private void FrogWentUnderWater()
	{
		if (m_CollidingPlatform != null)
		{
			m_CollidingPlatform.GetComponent<Platform>().DisableCollision();
			m_CollidingPlatform = null;
			m_BrokenBit = null;
			m_PrevPlatform = null;
		}
		m_BubblePoweups = 5;
		HUD.instance.UpdateBubbles(m_BubblePoweups);
		m_UnderWaterStartDistance = m_fGameProgress;
		m_FirstLandInUnderWater = true;
		m_InUnderWater = true;
		m_ToadExtras.ShowTank(true);
		m_bInWater = false;
		MusicManager.instance.PlayGeneralClip(ToadSounds.instance.EnterUnderwater);
		// Restart and the underwater exit in Update set this material offset back to 4.15.
		m_ToadBody.sharedMaterial.SetFloat("_DepthOffset", 4000f);
		m_UnderWaterSection.SetActive(true);
		transform.position = new Vector3(transform.position.x, -30f, 0);
		// Setting the rigidbody position as well puts the physics body at the new spot at once,
		// not only the rendered transform.
		m_RigidBody2D.position = transform.position;
		m_RigidBody2D.velocity = new Vector2(0f, -1f);
		m_EnterUnderWaterThisGo = true;
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Acts only when the broken platform is the one under the toad and no jump is pending or in
	/// progress. It picks the nearest fragment by squared distance, which needs no square root to
	/// compare, and stores the toad's pose relative to that fragment so LateUpdate keeps the toad
	/// attached. An empty fragment array changes nothing.
	/// </summary>
	public void PlatformJustBroke(Platform P)
	{
		if (m_CollidingPlatform != P.transform || IsAboutToJump() || m_bJumping)
		{
			return;
		}
		float fClosestDist = float.MaxValue;
		GameObject BitToTargetTo = null;
		for (int i = 0; i < P.m_ArrayOfBrokenBits.Length; i++)
		{
			GameObject Bit = P.m_ArrayOfBrokenBits[i];
			float dist = (Bit.transform.position - m_Transform.position).sqrMagnitude;
			if (dist < fClosestDist)
			{
				fClosestDist = dist;
				BitToTargetTo = Bit;
			}
		}

		if (BitToTargetTo != null)
		{
			m_BrokenBit = BitToTargetTo;
			// Multiplying this by the fragment's current rotation in LateUpdate gives back the
			// toad's rotation as the fragment turns.
			m_ToadRelativeRotation_ToBrokenBit = Frog.instance.m_Transform.rotation * Quaternion.Inverse(m_BrokenBit.transform.rotation);
			m_ToadRelativePosition_ToBrokenBit = m_BrokenBit.transform.InverseTransformPoint(Frog.instance.m_Transform.position);
		}
	}

	public void EditorCopyCurrentFrameConfig()
	{
		m_Tongue.EditorCopyCurrentFrameConfig();
	}
	public void EditorRevertCurrentFrameConfig()
	{
		m_Tongue.EditorRevertCurrentFrameConfig();
	}
	[HideInInspector]
	public Tongue m_Tongue;

	/// <summary>
	/// Each insect type raises one counter by 5, or hearts by 1, and clamps it to the range 0 to
	/// 10. For example, 8 wings plus 5 gives 13, which is clamped to 10. A fish counts as a
	/// ladybug. A golden fly sets the wings to exactly 5 and starts golden wings, which Update
	/// holds at 5 until progress passes the pickup point by 12. Any other type only raises
	/// NumInsectsDevoured.
	/// </summary>
	public void FrogEatsFly(Bug.FlyType type)
	{
		if (type == Bug.FlyType.Fly)
		{
			CatchFly = true;
			m_WingsPowerup += 5;
			m_WingsPowerup = Mathf.Clamp(m_WingsPowerup, 0, 10);
			HUD.instance.UpdateWings(m_WingsPowerup);
			m_ToadExtras.ShowWings(true);		
		}
		else if (type == Bug.FlyType.DragonFly)
		{
			CatchDragonFly = true;
			m_ToadExtras.ShowTank(true);
			m_BubblePoweups += 5;
			m_BubblePoweups = Mathf.Clamp(m_BubblePoweups, 0, 10);
			HUD.instance.UpdateBubbles(m_BubblePoweups);
		}
		else if (type == Bug.FlyType.FireFly)
		{
			CatchFireFly = true;
			m_SeeLineOfSight += 5;
			m_SeeLineOfSight = Mathf.Clamp(m_SeeLineOfSight, 0, 10);
			HUD.instance.UpdateTarget(m_SeeLineOfSight);
		}
		else if (type == Bug.FlyType.LadyBug || type == Bug.FlyType.Fish)
		{ 
			CatchLadyBug = true;
			m_NumHeartPowerups++;
			m_NumHeartPowerups = Mathf.Clamp(m_NumHeartPowerups, 0, 10);
			HUD.instance.UpdateHearts(m_NumHeartPowerups);
		}
		else if (type == Bug.FlyType.GoldenFly)
		{
			CatchFly = true;
			m_WingsPowerup = 5;
			m_GoldenWings = true;
			m_GoldenWingsStartDistance = m_fGameProgress;
			HUD.instance.UpdateWings(m_WingsPowerup);
			m_ToadExtras.ShowWings(true);

			m_EnterGoldenBugThisGo = true;
		}
		NumInsectsDevoured++;
	}

    public GameObject Cam;

	/// <summary>
	/// Reports whether the last ShotPreview simulation ended in water.
	/// </summary>
	public bool IsLastJumpExpectedToLandInWater()
    {
        return ShotPreview.instance.m_bLastTestInWater;
    }


	private float m_ClickTime;
    public AudioClip[] m_arrJumpStartSounds;
    private AudioSource m_UIButtonSource;
    private AudioSource m_ChargeSource;
    private AudioSource m_JumpSource;

    private bool m_bChargeMaxReached = false;
    
	/// <summary>
	/// Maps vertical velocity onto jump progress against the peak upward speed. Launch speed gives
	/// 0, the apex (vy = 0) gives 0.5, and falling at the peak speed gives 1. For example, with
	/// m_fMaxJumpVel at 20, vy = 10 gives (1 - 0.5) * 0.5 = 0.25.
	/// </summary>
	public float GetJumpProgress()
	{
		return Mathf.Clamp01(((1 - m_Velocity.y / m_fMaxJumpVel)) * 0.5f);
	}
    /// <summary>
    /// Update uses this as the rigidbody's gravity scale and as a divisor of its mass, and derives
    /// m_FrogJumpScale from it.
    /// </summary>
    public float m_JumpSpeedup = 1.0f;
	public float m_FrogJumpScale = 1.7f;
    
    public float	m_TimeScale = 1.0f;

	/// <summary>
	/// DeterminToadSkills sets the skill coefficients below for the selected toad.
	/// </summary>
	[HideInInspector]
	public float m_ToadSkillJumpScaleCoeff = 1f;
	[HideInInspector]
	public float m_ToadSkillWingFlapCoeff = 0.5f;
	[HideInInspector]
	public float m_ToadSkillBalloonDownCoeff = -8f;
	[HideInInspector]
	public float m_ToadSkillShotPreviewCoeff = 0.015f;
	[HideInInspector]
	public float m_ToadSkillTongueSpeed = 1f;

	/// <summary>
	/// m_SquishAmount is 1 at rest. Charging drives it toward m_MaxSquishAmount, and the spring
	/// simulation in Update pulls it back to 1.
	/// </summary>
	public float  m_MaxSquishAmount = 2.0f;    
	public float  m_SquishAmount = 1.0f;
    public float  m_ChargingTime;
    public float  m_MinCharge = 0.2f;
    public float  m_MaxCharge = 1.2f;
	private float m_NormalizedCharge;
	private float m_FrogVisualScale;

	private float m_fSquishSimulationTime;	
	private float m_fSquishVelocity;
	public float m_NormalizedSquish;
	
    /// <summary>
    /// The direction FixedUpdate's torque turns the toad's up vector toward; FindFrogUp recomputes
    /// it from the contact normals.
    /// </summary>
    private Vector3 m_vTargetUp;
    /// <summary>
    /// Direction and size of the next jump impulse; LateUpdate puts it back to (1, 2) after each
    /// applied jump.
    /// </summary>
    public Vector2 m_JumpOutVector = new Vector2( 1, 2 );
	[HideInInspector]
    public Vector3 m_LastJumpPosition;
	[HideInInspector]
	public Vector3 m_LastPlatformPosition;

	private Vector3 m_vStartingPos;

    /// <summary>
    /// m_bStatic becomes true after 0.05 s of slow contact with a platform or water. m_bAddForce
    /// marks an impulse waiting for FixedUpdate. m_bJustAddedForce stays true from that FixedUpdate
    /// until the next LateUpdate.
    /// </summary>
    public bool m_bStatic;
    private bool m_bCharging;
    private bool m_bAddForce;
    private bool m_bJustAddedForce;
	private bool m_bFallToDeath;
    public bool m_bInWater;
	public float m_fDeathY = -4f;
    public bool m_bInBubble;
    /// <summary>
    /// Starts high so the first jump never counts as a quick re-jump, which needs less than 0.25 s
    /// of idle time.
    /// </summary>
    private float m_fTimeIdle = 10.0f;
	public bool AutoJump;
	public float MaxJumpFactorTime;
    private float m_fStaticTime;
    
    private bool m_bUserPressedStartOnStartMenu = false;
    private float m_fTimeSinceUserPressedStart = 0f;

    public float m_FrogGlobalScale = 1f;
    private Vector3 m_StartMenuDefaultScale;

    private bool m_bHadFirstLand = false;
    private float m_FirstLandX;

    private bool m_bLandInWaterTriggered = false;
    private float m_fTimeInWater;

    int m_PanicPowerup;
    int m_WingsPowerup;
    int m_BubblePoweups;
    int m_SeeLineOfSight;
    int m_NumHeartPowerups;
    /// <summary>
    /// Whether any balloons were left on the frame the powerup button was pressed; inflating the
    /// balloon in Update requires it.
    /// </summary>
    bool m_bHadBubbleOnPress;

    public bool m_GoldenWings = false;
    private bool m_bCanPlayFallToDeathSound = true;

	private float m_GoldenWingsStartDistance;

    /// <summary>
    /// The ...ThisGo flags and counters record what happened in the current run; Restart clears
    /// them.
    /// </summary>
    public bool m_EnteredCaveThisGo = false;
    public int m_HadCaveSectionThisGo = 0;

    public bool m_EnterUnderWaterThisGo = false;
    public int m_HadUnderWaterThisGo = 0;

    public bool m_EnterGoldenBugThisGo = false;
    public int m_HadGoldenBugThisGo = 0;

    public bool GameOver;

    public int Score;
    private int HighScore = 0;

    //Everything in the world should use this factor to convert units to game progress to ensure progress is always same regardless of current world scaling
    public float m_fGameProgress = 0f;

    public SpriteRenderer m_Bubble;
    public int CurFrogSpriteIndex = 0;

    public SpriteRenderer m_ToadBody;

    public ToadExtraAnimations m_ToadExtras;

    public bool m_bPastJumpHighPoint;
    public bool m_bJumping;
    public float m_fLastJumpSize = 1f;
    public bool m_bLastJumpIsBig = false;
    /// <summary>
    /// The highest upward velocity seen during the current jump, used by GetJumpProgress.
    /// SetupSprite zeroes it while the toad is not jumping.
    /// </summary>
    private float m_fMaxJumpVel = 0;
    [HideInInspector]
    public bool m_CancelJumpReached = false;
    /// <summary>
    /// Seconds the charge button has been held, restarted on each new press.
    /// </summary>
    float m_fTouchDownTime;

    public GameObject m_CaveInSceneDynamic;
    public GameObject m_CaveSection;
    public GameObject m_UnderWaterSection;

    /// <summary>
    /// Set by FixedUpdate and cleared by FindFrogUp, so the normals gathered in one physics step
    /// are used once.
    /// </summary>
    private bool bHadFixedUpdate = false;
    /// <summary>
    /// Sum of contact normals from the collision callbacks since the last FindFrogUp.
    /// </summary>
    private Vector2 CollisionNormalAccumulator = new Vector2(0f, 1f);
    private float m_CollisionWidth = 0.25f;

    public bool CatchLadyBug = false;
	public bool CatchFly = false;
	public bool CatchFireFly = false;
	public bool CatchDragonFly = false;

	public int SpecialEvent;
	public int NumInsectsDevoured;

	public bool m_InCave = false;
	public float m_TimeInCave = 0f;

	public bool m_FirstLandInCave = false;

	public bool m_InUnderWater = false;
	public bool m_FirstLandInUnderWater = false;
	private float m_UnderWaterStartDistance;


	/// <summary>
	/// The collider transform the toad stands on; null while airborne or swimming.
	/// </summary>
	public Transform m_CollidingPlatform;
	public Platform m_PrevPlatform;
    /// <summary>
    /// The toad's position in the platform's local space, which FixedUpdate uses to carry it on
    /// moving platforms.
    /// </summary>
    public Vector3 m_PrevPositionRelativeToPlatform;
	private float m_TimeInCollisionWithPlatform;

    /// <summary>
    /// Snapshot of the rigidbody velocity. Update takes it before collisions change the velocity,
    /// and LateUpdate and FixedUpdate refresh it.
    /// </summary>
    private Vector2 m_Velocity;
    private float m_fAvgSpeed;

    #region Unity Overrides
    /// <summary>
    /// Caches the components and records the start position and the base x scale; the
    /// squash-and-stretch in Update multiplies that scale. Awake calls it, so the references exist
    /// before any Start runs.
    /// </summary>
    public void Initialize()
    {
        m_Transform = transform;
        m_RigidBody2D = GetComponent<Rigidbody2D>();
        m_Collider2D = GetComponent<Collider2D>();
        m_PuppetFrog = GetComponent<PuppetFrog>();
		m_Tongue = GetComponentInChildren<Tongue>();

        m_Bubble.GetComponent<Renderer>().enabled = false;
		m_ToadExtras = GetComponent<ToadExtraAnimations>();

		m_vStartingPos = m_Transform.position;
        m_FrogVisualScale = m_Transform.localScale.x;
    }

    void Awake()
    {
        Initialize();
    }

    // Use this for initialization
    void Start ()
    {
        m_Velocity = new Vector2(0f, 0f);

        m_vTargetUp = m_Transform.up;

        // Charge, jump and UI sounds get separate sources, so stopping a charge sound never cuts
        // off a jump sound.
        m_UIButtonSource = gameObject.AddComponent<AudioSource>();
        m_ChargeSource = gameObject.AddComponent<AudioSource>();
        m_JumpSource = gameObject.AddComponent<AudioSource>();
        m_UIButtonSource.volume = 1f;
        m_ChargeSource.volume = 1f;
        m_JumpSource.volume = 1f;

        // The last platform position starts at the spawn x with y set to 0.
        m_LastPlatformPosition = m_vStartingPos;
        m_LastPlatformPosition.y = 0f;

        m_PanicPowerup = 0;
        m_WingsPowerup = 0;
        m_BubblePoweups = 0;
        m_SeeLineOfSight = 0;

        m_bJumping = true;
        m_bStatic = false;
        m_fStaticTime = 0;

        // Restart and PressStartSequence set this to 50 instead.
        m_fMaxJumpVel = 20.0f;

        m_PuppetFrog.JumpIsStarting();

		m_NumHeartPowerups = 0;

		m_PreLandingJumpChargeAllowed = true;
		m_CancelJumpReached = false;

        // Saved here so Restart can put the start menu back to its original scale.
        m_StartMenuDefaultScale = HUD.instance.m_StartMenuCanvasGroup.transform.localScale;

        // Schedules three Android local notifications with the localized text, at 24, 48 and 72
        // hours, with ids 1 to 3.
        string text = ScriptLocalization.Get("notif");

        ScheduleNotification(1, TimeSpan.FromHours(24f), "Runaway Toad", text, NotificationIcon.frog, "app_icon", "frog");        
        ScheduleNotification(2, TimeSpan.FromHours(48f), "Runaway Toad", text, NotificationIcon.frog, "app_icon", "frog");
        ScheduleNotification(3, TimeSpan.FromHours(72f), "Runaway Toad", text, NotificationIcon.frog, "app_icon", "frog");

        // Runs for the lifetime of the object and removes the render-only smoothing offset at the
        // end of each frame.
        StartCoroutine(EndOfFrameUpdate());
    }

    /// <summary>
    /// Builds the notification parameters with inexact timing and sets the custom sound and title
    /// only when they are not null. It then logs the expected fire time, which is now plus the
    /// delay.
    /// </summary>
    public void ScheduleNotification(int id, TimeSpan fire_delay, string title_text, string body_text, NotificationIcon icon, string large_icon, string custom_sound = null)
    {
        var parameters = new NotificationParams
        {
            Id = id,
            Delay = fire_delay,
            Message = body_text,
            Sound = true,
            Multiline = true,
            Ticker = body_text,
            Vibrate = true,
            SmallIcon = icon,
            LargeIcon = large_icon,
            ExecuteMode = NotificationExecuteMode.Inexact
        };

        if (custom_sound != null) { parameters.CustomSound = custom_sound; }
        if (title_text != null) { parameters.Title = title_text; }

        NotificationManager.SendCustom(parameters);
        Debug.LogFormat("Local Android notification scheduled for {0}: {1}", System.DateTime.Now + fire_delay, body_text);
    }

    /// <summary>
    /// Resets all per-run state and applies each toad's starting powerup: green gets 5 line of
    /// sight, red gets 5 wings, blue gets 5 balloons and gold gets none. It parks the toad,
    /// kinematic, at the spawn, sets InStartScreen and fires OnSceneReset.
    /// </summary>
    public void Restart()
    {
        m_ToadBody.sharedMaterial.SetFloat("_DepthOffset", 4.15f);
        m_PanicPowerup = 0;
        m_WingsPowerup = 0;
        m_BubblePoweups = 0;
		m_SeeLineOfSight = 0;
		m_NumHeartPowerups = 0;

		switch (SaveGame.instance.m_PlayerSettings.SelectedToad)
		{
			case 0: //Green toad
			default:
				m_SeeLineOfSight = 5;
				break;
			case 1: //Red toad
				m_WingsPowerup = 5;
				break;
			case 2: //Blue toad
				m_BubblePoweups = 5;
				break;
			case 3: //Gold toad
				break;
		}

        HUD.instance.UpdateWings(m_WingsPowerup);
        HUD.instance.UpdateBubbles(m_BubblePoweups);
        HUD.instance.UpdateHearts(m_NumHeartPowerups);
		HUD.instance.UpdateTarget(m_SeeLineOfSight);

		m_fTimeSinceUserPressedStart = 0f;
        m_bUserPressedStartOnStartMenu = false;
		m_ToadExtras.ShowWings(m_WingsPowerup > 0);
		m_ToadExtras.ShowTank(m_BubblePoweups > 0);
        m_fTimeIdle = 10f;
		NumInsectsDevoured = 0;
        Score = 0;

        //Reset badges bool
		CatchLadyBug = false;
		CatchFly = false;
		CatchFireFly = false;
		CatchDragonFly = false;
        
        m_bPastJumpHighPoint = false;
        m_bFallToDeath = false;
        m_bCharging = false;
        m_bAddForce = false;
        m_bInBubble = false;
        m_Bubble.enabled = false;
        m_bHadFirstLand = false;
        m_GoldenWings = false;
		m_InCave = false;
		m_InUnderWater = false;
		
        m_bCanPlayFallToDeathSound = true;

        // The launch velocity is stored now. The body stays kinematic so physics cannot move it,
        // and FixedUpdate also pins it to the spawn while in the start screen.
        m_Velocity = new Vector3( 7.5f, 15f, 0 );
        m_RigidBody2D.velocity = m_Velocity;
        m_fMaxJumpVel = 50f;
        m_fLastJumpSize = 1f;
        m_RigidBody2D.isKinematic = true;

        m_Transform.position = m_vStartingPos;
        m_LastPlatformPosition = m_vStartingPos;
        m_LastPlatformPosition.y = 0f;

        GameOver = false;
        GameState = GameStatus.InStartScreen;

        m_fGameProgress = 0;

        m_bJumping = true;
        m_bStatic = false;
        m_fStaticTime = 0;
        m_PuppetFrog.JumpIsStarting();

		m_EnteredCaveThisGo = false;
		m_HadCaveSectionThisGo = 0;

		m_EnterUnderWaterThisGo = false;
		m_HadUnderWaterThisGo = 0;

		m_EnterGoldenBugThisGo = false;
		m_HadGoldenBugThisGo = 0;

		m_PreLandingJumpChargeAllowed = true;
		m_CancelJumpReached = false;

        // Missions are reset before the OnSceneReset listeners run.
        MissionsManager.instance.OnSceneReset();

        m_CollidingPlatform = null;
        m_PrevPlatform = null;

        HUD.instance.m_StartMenuAlpha = 1.0f;
        HUD.instance.m_StartMenuCanvasGroup.transform.localScale = m_StartMenuDefaultScale;

		if (OnSceneReset != null) OnSceneReset();
        TimeOfDayManager.instance.FirstUpdate();

        // The code above has just set InStartScreen and cleared the pressed flag, so this call
        // always starts PressStartSequence.
        UserPressedStart();
    }

    /// <summary>
    /// Marks start as pressed so repeated presses only replay the sound. After 0.125 s it plays
    /// thunder (if RainManager allows), a camera shake and sounds, with a 35% chance of an extra
    /// clip. After another 0.125 s it sets PreStartPlaying and relaunches the toad from the spawn.
    /// </summary>
    IEnumerator PressStartSequence()
    {
        m_bUserPressedStartOnStartMenu = true;

        yield return new WaitForSeconds(0.125f);

        if (RainManager.instance.CanDoThunder())
        {
            RainManager.instance.AddThunderNow();
        }
        FrogCamera.instance.StartCamShake(0.75f, 0.3f);

        MusicManager.instance.PlayGeneralClip(ToadSounds.instance.StartGame);

        if (UnityEngine.Random.value <= 0.35f)
        {
            MusicManager.instance.PlayGeneralClip(ToadSounds.instance.Princess_Start, 1.0f, null, 0.3f);
        }
        yield return new WaitForSeconds(0.125f);
        GameState = GameStatus.PreStartPlaying;

        m_Velocity = new Vector3(7.5f, 15f, 0);
        m_RigidBody2D.velocity = m_Velocity;
        m_fMaxJumpVel = 50f;
        m_fLastJumpSize = 1f;
        // Turning off kinematic mode hands the toad to physics, so the (7.5, 15) launch velocity
        // carries it off the spawn.
        m_RigidBody2D.isKinematic = false;

        m_Transform.position = m_vStartingPos;
        m_LastPlatformPosition = m_vStartingPos;
        m_LastPlatformPosition.y = 0f;

        GameOver = false;

        m_fGameProgress = 0;
        
        m_bJumping = true;
        m_bStatic = false;
        m_bAddForce = false;
        m_bJustAddedForce = false;
        m_fStaticTime = 0;
        m_PuppetFrog.JumpIsStarting();

        m_fTimeSinceUserPressedStart = 0f;
        m_bUserPressedStartOnStartMenu = false;
    }

    /// <summary>
    /// Ignored outside the start screen. A second press during the sequence only replays the start
    /// sound.
    /// </summary>
    public void UserPressedStart()
    {
        if (GameState != GameStatus.InStartScreen)
        {
            return;
        }

        if (m_bUserPressedStartOnStartMenu == false)
        {
            StartCoroutine(PressStartSequence());
        }
        else
        {
            MusicManager.instance.PlayGeneralClip(ToadSounds.instance.StartGame);
        }
    }

    public float GetTimeSinceStartOfGame()
    {
        return m_fTimeSinceUserPressedStart;
    }

	/// <summary>
	/// The events fire while GameState and the powerup counts still hold their last values; the
	/// counts are zeroed only after the end sequence has been started.
	/// </summary>
	public void KillFrog(DeathTypes type)
	{
		m_LastDeathType = type;
		if (OnPreGameOver != null) OnPreGameOver();
		if (OnGameOver != null) OnGameOver();

        // Convert.ToInt32 rounds the progress to the nearest integer, with halves going to the
        // even one.
        GoogleAnalyticsV3.instance.LogEvent("GameOver", "GameOver", "GameOver", Convert.ToInt32(m_fGameProgress));

        GameOver = true;
        GameState = GameStatus.Dead_Or_In_Menu;

		if (Score > HighScore)
		{
			HighScore = Score;
		}

		m_bInWater = false;

        StartCoroutine(EndOfGameSequence());

        m_NumHeartPowerups = m_WingsPowerup = m_SeeLineOfSight = m_BubblePoweups = 0;
    }

    /// <summary>
    /// Waits 2.5 s after death and then opens the end-game menu through OnStartEndGameMenu.
    /// </summary>
    IEnumerator EndOfGameSequence() {
        if (m_LastDeathType == DeathTypes.Blimp) {
            yield return new WaitForSeconds(2.5f);
        }
        else {
            yield return new WaitForSeconds(2.5f);
        }
        if (OnStartEndGameMenu != null) OnStartEndGameMenu();
    }
    #endregion

    /// <summary>
    /// One unit of progress is 8 world units; for example, 40 units of distance is 5 progress.
    /// </summary>
    public static float DistanceToProgress( float fDist )
    {
        return fDist / 8f;
    }

    public static float ProgressToDistance(float fProgress)
    {
        return fProgress * 8f;
    }

    /// <summary>
    /// Spends a heart to throw the toad out of the water. It sets the toad just above the death
    /// line and queues a large jump along (1, 3.5), scaled to the length of (1, 2), about 2.236. It
    /// then steps charge times down from 0.8 * max charge and asks ShotPreview whether each would
    /// land on a platform.
    /// </summary>
    void ActivateBoostPowerup()
    {
        m_NumHeartPowerups--;
        HUD.instance.UpdateHearts(m_NumHeartPowerups);
        MusicManager.instance.PlayGeneralClip(ToadSounds.instance.HippoBounce);
        m_RigidBody2D.velocity = new Vector3(0f, 0.01f, 0f);
		Vector3 pos = m_Transform.position;
		pos.y = m_fDeathY + 0.1f;
		m_Transform.position = pos;
        m_bAddForce = true;
        m_SquishAmount = 2.5f;
        m_JumpOutVector = new Vector2(1f, 3.5f).normalized * new Vector2(1f, 2f).magnitude;
		bool bFoundPath = false;

		int MinIndex = -1;
		int MidIndex = -1;
		int MaxIndex = -1;
		int ClosestTo1 = -1;

		int i = 0;
		// For example, with max charge 1.5 and min 0.2 the search runs from 1.2 to 0.4 in steps of
		// 0.08.
		float MaxChargeTemp = m_MaxCharge * 0.8f;
		float MinChargeTemp = m_MinCharge * 2f;

		m_ChargingTime = MaxChargeTemp;

		while (true)
		{
			bool bResult = ShotPreview.instance.PredictJumpOnPlatform(m_ChargingTime);
			if (bResult)
			{
				bFoundPath = true;

				// A miss resets the run of hits. The first hit ever is kept in ClosestTo1, and
				// three hits in a row replace it with the middle of those three before the loop
				// stops.
				if (MinIndex == -1)
				{
					if (ClosestTo1 == -1)
						ClosestTo1 = i;

					MinIndex = i;
				}
				else if (MidIndex == -1)
					MidIndex = i;
				else if (MaxIndex == -1)
				{
					ClosestTo1 = MidIndex;
					break;
				}
			}
			else
			{
				MinIndex = MidIndex = MaxIndex = -1;
			}

			//Xi = a + (b - a) * ( i / 9 )
			m_ChargingTime -= (MaxChargeTemp - MinChargeTemp) / 10f;
			i++;
			if (m_ChargingTime < m_MinCharge * 2f)
				break;
		}

		if (!bFoundPath)
		{
			m_ChargingTime = MaxChargeTemp;
		}
		else
		{
			// Turns the chosen index back into a charge time. For example, index 3 with the
			// numbers above gives 1.2 - 0.8 * 0.3 = 0.96.
			m_ChargingTime = MaxChargeTemp - (MaxChargeTemp - MinChargeTemp) * (ClosestTo1 / 10f);
		}

        m_bJumping = true;
        m_bPastJumpHighPoint = false;
        m_bLastJumpIsBig = true;
        // Jump size is measured against max charge, so it can differ from the normalized charge
        // shown in the HUD.
        m_fLastJumpSize = m_ChargingTime / m_MaxCharge;
        m_bInWater = false;
        m_bCanPlayFallToDeathSound = true;
        m_PuppetFrog.JumpIsStarting();
        StatsManager.instance.m_SessionStats.m_NumCrocodileSaves++;

        if (OnKickByCroc != null) OnKickByCroc();
    }

    /// <summary>
    /// Throws the toad along the crocodile's velocity with the speed capped at 8. For example, (12,
    /// 5), with magnitude 13, becomes about (7.38, 3.08).
    /// </summary>
    void ActivateCrocPush(Crocodile croc)
    {
        Vector2 CroccyV = croc.m_Velocity;
        CroccyV = CroccyV.normalized * Mathf.Min(8, CroccyV.magnitude);
        m_RigidBody2D.velocity = CroccyV;
        m_bJumping = true;
        m_bPastJumpHighPoint = false;
        m_bLastJumpIsBig = false;
        m_fLastJumpSize = 0f;
        m_bCanPlayFallToDeathSound = true;
        m_PuppetFrog.JumpIsStarting();
    }

    /// <summary>
    /// Acts only while the toad is in water with no platform: a heart triggers the boost, otherwise
    /// the toad dies.
    /// </summary>
    public void OnCrocTouch()
    {
        if (m_bInWater && m_CollidingPlatform == null)
        {
            if (m_NumHeartPowerups > 0)
                ActivateBoostPowerup();
            else
                KillFrog(DeathTypes.Crocodile);
        }
    }

    /// <summary>
    /// Stops the toad and queues a jump with charge (min + max) * (wing flap coefficient / jump
    /// scale coefficient). For example, min 0.04 and max 1.5 for the green toad give 1.54 * 0.5 =
    /// 0.77.
    /// </summary>
    void SetupWingFlap()
    {
        m_RigidBody2D.velocity = new Vector3(0f, 0f, 0f);
        m_bAddForce = true;
        m_SquishAmount = 1.5f;
		m_ChargingTime = (m_MinCharge + (m_MaxCharge)) * (m_ToadSkillWingFlapCoeff / m_ToadSkillJumpScaleCoeff);
		m_fLastJumpSize = m_ChargingTime / m_MaxCharge;
        m_bLastJumpIsBig = true;
        m_PuppetFrog.WingFlap();
    }

    /// <summary>
    /// Debug keys: H pushes the toad right, F/B/G/T/K feed insect types, L and P enter the cave or
    /// underwater section, and R restarts. The velocity snapshot is taken again at the end because
    /// H changes it.
    /// </summary>
    private void HandleKeyboardShortcuts()
    {
		if (Input.GetKeyDown(KeyCode.H))
        {
            m_RigidBody2D.velocity += new Vector2(50f, 0f);
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            FrogEatsFly(Bug.FlyType.Fly);
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            FrogEatsFly(Bug.FlyType.LadyBug);
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            FrogEatsFly(Bug.FlyType.DragonFly);
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            FrogEatsFly(Bug.FlyType.FireFly);
        }
		if (Input.GetKeyDown(KeyCode.K))
		{
			FrogEatsFly(Bug.FlyType.GoldenFly);
		}


        if (Input.GetKeyDown(KeyCode.L))
        {
            FrogWentIntoCave();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            FrogWentUnderWater();
        }
        if ( Input.GetKeyDown( KeyCode.R ) )
        {
            Restart();
        }

		m_Velocity = m_RigidBody2D.velocity;
    }

	/// <summary>
	/// Runs after rendering, so the smoothing offset is only seen on screen and the transform is
	/// back at the physics position before the next step.
	/// </summary>
	IEnumerator EndOfFrameUpdate() {
		while (true) {
			yield return new WaitForEndOfFrame();
			if (m_UsePhysicsSmoothing) {
				m_Transform.position -= m_vCurPhysicsSmoothingOffset;
				m_vCurPhysicsSmoothingOffset = new Vector3(0f, 0f, 0f);
			}
		}
	}

    // We're using Update instead of FixedUpdate because we don't want our logic to count on fixed timesteps.
    void Update ()
    {
		// Extrapolates where physics will place the toad using v * t + ½ * g * t² over the time
		// not yet simulated, and shifts the transform by that amount. For example, vy = 5 over
		// 0.01 s with gravity -9.81 moves it about 0.0495 up. The rigidbody is put back at the
		// pre-shift point.
		if (m_UsePhysicsSmoothing) {			
			m_fCurPhysicsSmoothingDeltaTime += Time.deltaTime;
			Vector3 beforePos = m_Transform.position;
			m_vCurPhysicsSmoothingOffset += (Vector3)(m_RigidBody2D.velocity * m_fCurPhysicsSmoothingDeltaTime + m_RigidBody2D.gravityScale * Physics2D.gravity * m_fCurPhysicsSmoothingDeltaTime * m_fCurPhysicsSmoothingDeltaTime * 0.5f);
			m_Transform.position += m_vCurPhysicsSmoothingOffset;
			m_RigidBody2D.position = beforePos;
		} else {
			m_fCurPhysicsSmoothingDeltaTime = 0f;
			m_vCurPhysicsSmoothingOffset = new Vector3(0f, 0f, 0f);
		}

        ToadController ToadCon = ToadController.instance;

        // Must run first, so every ToadController query this frame sees the same input.
        ToadCon.ProcessControls();

        // While dead or in the start screen, only the sprite and animation parameters update.
        if (IsDead() || GameState == GameStatus.InStartScreen)
        {
            SetupSprite();

            m_PuppetFrog.UpdateAnimationParams();
            return;
        }

        m_fTimeSinceUserPressedStart += Time.deltaTime;

        // Golden wings hold the counter at 5 and end once progress runs 12 past the pickup. Below
        // y = 15 they flap automatically whenever the wing animation accepts a flap.
        if (m_GoldenWings)
        {
            m_WingsPowerup = 5;
            if (m_fGameProgress > m_GoldenWingsStartDistance + 12f)
            {
                MusicManager.instance.PlayGeneralClip(ToadSounds.instance.LeaveSky);
                m_GoldenWings = false;
            }
            else if (transform.position.y < 15f && m_ToadExtras.WingFlap())
            {
                SetupWingFlap();
                HUD.instance.UpdateWings(m_WingsPowerup);
            }
        }

		// Underwater, the balloon inflates below y = -40 or on a press. Above y = -30 or on a
		// press it pops, but only within 10 progress of entering. Above y = -25 with no toggle
		// this frame, the toad leaves with a big jump.
		if (m_InUnderWater)
		{
			if (m_FirstLandInUnderWater)
			{
				m_FirstLandInUnderWater = false;
			}

			bool bBubbleToggled = false;

			if (transform.position.y < -40f || ToadCon.ActivatePowerup())
			{
				if (!m_bInBubble) //If balloon is not on
				{
					m_bInBubble = true;
					MusicManager.instance.PlayGeneralClip(ToadSounds.instance.BalloonUp);
					if (OnBubbleChanged != null)
						OnBubbleChanged(m_bInBubble);
					bBubbleToggled = true;
				}
			}

			if (!bBubbleToggled && (transform.position.y > -30f || ToadCon.ActivatePowerup()))
			{
				//Check if we can remove the balloon
				if (m_fGameProgress < m_UnderWaterStartDistance + 10f)
				{
					if (m_bInBubble) //If balloon is on
					{
						m_bInBubble = false;
						MusicManager.instance.PlayGeneralClip(ToadSounds.instance.BalloonDown);
						if (OnBubbleChanged != null)
							OnBubbleChanged(m_bInBubble);
						bBubbleToggled = true;
					}
				}
			}

			if (!bBubbleToggled && transform.position.y > -25f)
			{
				transform.position = new Vector3(transform.position.x, m_fDeathY, 0);
				m_InUnderWater = false;
				m_ToadBody.sharedMaterial.SetFloat("_DepthOffset", 4.15f);
				m_RigidBody2D.velocity = new Vector3(0f, 0.01f, 0f);
				Vector3 pos = m_Transform.position;
				pos.y = m_fDeathY + 0.1f;
				m_Transform.position = pos;
				m_bAddForce = true;
				m_SquishAmount = 2.5f;
				// A charge of 1.25 * max gives a force of sqrt(1.25), about 1.118 times a full
				// jump, in GetCurrenJumpForceAmount.
				m_ChargingTime = m_MaxCharge * 1.25f;
				m_bJumping = true;
				m_bPastJumpHighPoint = false;
				m_bLastJumpIsBig = true;
				m_fLastJumpSize = m_ChargingTime / m_MaxCharge;
				m_bInWater = false;
				m_PuppetFrog.JumpIsStarting();
				m_bCanPlayFallToDeathSound = true;

				MusicManager.instance.PlayGeneralClip(ToadSounds.instance.LeaveUnderwater);

				m_UnderWaterSection.GetComponent<SectionManager>().DisableActiveSection();
				m_UnderWaterSection.SetActive(false);
			}
		}


        // Cave fade: for the first two seconds, while y stays at 18 or above, the cave art's alpha
        // is clamp(t - 1), so it holds at 0 for one second and then rises to 1. Between y = 18 and
        // y = 14 the section is disabled and the alpha falls; for example, y = 16 gives 1 - 2/4 =
        // 0.5. Below y = 14 the balloon inflates and the cave ends.
        if ( m_InCave == true )
		{
			m_TimeInCave += Time.deltaTime;

            if (transform.position.y < 14)
            {
                foreach (SpriteRenderer SR in m_CaveInSceneDynamic.GetComponentsInChildren<SpriteRenderer>())
                {
                    SR.color = new Color(SR.color.r, SR.color.g, SR.color.b, 0);
                }

                m_bInBubble = true;
				OnBubbleChanged(m_bInBubble);

				m_InCave = false;
                MusicManager.instance.PlayGeneralClip(ToadSounds.instance.LeaveCave);
            }
            else if (transform.position.y < 14 + 4)
            {
                float ColorVal = 1 - ((14 + 4) - transform.position.y) / 4f;
                ColorVal = Mathf.Clamp01(ColorVal);
				m_CaveSection.GetComponent<SectionManager>().DisableActiveSection();
				m_CaveSection.SetActive(false);
                foreach (SpriteRenderer SR in m_CaveInSceneDynamic.GetComponentsInChildren<SpriteRenderer>())
                {
                    SR.color = new Color(SR.color.r, SR.color.g, SR.color.b, ColorVal);
                }
            }
			else if (m_TimeInCave <= 2f)
			{
				float Col = Mathf.Clamp01(m_TimeInCave - 1f);
				foreach (SpriteRenderer SR in m_CaveInSceneDynamic.GetComponentsInChildren<SpriteRenderer>())
				{
					SR.color = new Color(SR.color.r, SR.color.g, SR.color.b, Col);
				}
			}
        }

		// Store the velocity before collision detection for my AllowClick tests
		m_Velocity = m_RigidBody2D.velocity;
        // Gravity scales with m_JumpSpeedup and mass falls with it, so faster jumps keep the same
        // feel against applied forces.
        m_RigidBody2D.gravityScale = m_JumpSpeedup;

        m_RigidBody2D.mass = Mathf.Pow(Frog.instance.m_FrogGlobalScale, 1f) / m_JumpSpeedup;

		// With m_JumpSpeedup at 1 this gives 1 / 0.1429, about 7.0. The minimum charge below is
		// then 0.02 * 14 / 7 = 0.04, and about 0.038 for the red toad's 1.05 coefficient.
		m_FrogJumpScale = 1f / (0.16929194f * Mathf.Pow(m_JumpSpeedup, 0.49276263f) - 0.026414441f);
		m_FrogJumpScale *= m_ToadSkillJumpScaleCoeff;
		m_MinCharge = 0.02f * (14f / m_FrogJumpScale);

		FindFrogUp();

		// The timer advances only after OnCollisionExit2D has started it.
		if (m_TimeSinceLostCollision >= 0f)
			m_TimeSinceLostCollision += Time.deltaTime;

        // While the toad rides a broken fragment the timer is held at 0. Otherwise, 0.2 s without
        // contact moves the platform to m_PrevPlatform and clears it.
        if (m_CollidingPlatform != null)
        {
			if (m_BrokenBit != null)
			{
				m_TimeSinceLostCollision = 0f;
			}
			else if (m_TimeSinceLostCollision > 0.2f)
			{
				m_TimeSinceLostCollision = -1;
				m_PrevPlatform = m_CollidingPlatform.GetComponent<Platform>();
				m_CollidingPlatform = null;
				m_BrokenBit = null;
			}
        }
        
        // Full collider width, twice the x extent of the bounds.
        m_CollisionWidth = GetComponent<Collider2D>().bounds.extents.x * 2;

        HandleKeyboardShortcuts();

        if (GameState == GameStatus.Playing)
        {
            if (m_bHadFirstLand)
            {
                // Progress is measured from the first landing and never goes negative. For
                // example, x = 60 with the first landing at 4 gives 56 / 8 = 7.
                m_fGameProgress = Frog.DistanceToProgress( Mathf.Max( 0, m_Transform.position.x - m_FirstLandX ) );
            }
            else
            {
                m_FirstLandX = 0;
                m_fGameProgress = 0;
            }
        }

		Vector2 v2SwipeDirection = new Vector2(1.0f, 0.0f);

		if (ToadCon.StartCharge())
		{
			m_fTouchDownTime = 0f;
		}
		if (ToadCon.KeepCharge())
		{
			m_fTouchDownTime += Time.deltaTime;
		}
        if (ToadCon.ActivatePowerup())
        {
            // Records whether a balloon was available at the moment of the press; the inflate
            // condition further down checks this.
            m_bHadBubbleOnPress = m_BubblePoweups > 0;
        }
        // A jump is past its high point once it falls with no impulse pending.
        if (m_bJumping && !m_bAddForce && m_Velocity.y < 0)
        {
            m_bPastJumpHighPoint = true;
        }



        if (GameState == GameStatus.Playing)
        {
			if (m_CollidingPlatform != null)
			{
				// The platform is told every Playing frame that the toad stands on it.
				Platform PlatformComponent = m_CollidingPlatform.GetComponent<Platform>();
				if (PlatformComponent != null)
					PlatformComponent.FrogIsCollidingWithYou();
				else
					Debug.LogWarning("Toad is standing on collider that is NOT a Platform!");
			}

			Vector2 v2PointerDirection;
			if (m_Tongue.IsActive() && ToadCon.GetNewSwipeDirection(out v2PointerDirection))
			{
				m_Tongue.UpdateTongueDirection(v2PointerDirection);
			}

			// A charge is handled only while allowed and static. With no platform, or while
			// paused, it cancels. Otherwise the first frame resets the charge and later frames add
			// time, clamped to between min and max charge, playing the full-charge sound once.
			// Holding for more than 2.5 s cancels.
			bool bChargeHandled = false;

			if (ToadCon.StartCharge() || ToadCon.KeepCharge())
			{
				if (m_PreLandingJumpChargeAllowed)
				{
					if (m_bStatic)
					{
						bChargeHandled = true;

						if (m_CollidingPlatform == null || GameManager.instance.IsGamePaused())
						{
							CancelJump();

							m_ChargeSource.clip = MusicManager.PickRandomFromArray(ToadSounds.instance.JumpCancel);
		                    m_ChargeSource.pitch = 1f;
		                    m_ChargeSource.volume = 1.0f;
							m_ChargeSource.Play();
						}
							
						else
						{
							// The squish eases toward its maximum over about 0.35 s, at no more
							// than 1 unit per second.
							m_SquishAmount = Mathf.SmoothDamp(m_SquishAmount, m_MaxSquishAmount, ref m_fSquishVelocity, 0.35f, 1f, Time.deltaTime);
                            if (!m_bCharging)
                            {
                                m_ClickTime = 0;
                                m_bCharging = true;
								m_CancelJumpReached = false;
                                m_fSquishVelocity = 0;
                                m_SquishAmount = 1f;
                                m_ChargingTime = 0f;
                                m_ChargeSource.Stop();
                                m_ChargeSource.clip = MusicManager.PickRandomFromArray(ToadSounds.instance.JumpCharge);
                                m_ChargeSource.pitch = 1f;
                                m_ChargeSource.volume = 1.0f;
								m_ChargeSource.Play();
                                m_bChargeMaxReached = false;
                            }
                            else
                            {
                                m_ClickTime += Time.deltaTime;
                                m_ChargingTime += Time.deltaTime;
                                // Clamping lifts the first accumulated frame to the minimum; for
                                // example, 0.016 becomes 0.04.
                                m_ChargingTime = Mathf.Clamp(m_ChargingTime, m_MinCharge, m_MaxCharge);

                                if (!m_bChargeMaxReached && m_ChargingTime >= m_MaxCharge - Mathf.Epsilon)
                                {
									MusicManager.instance.PlayGeneralClip(ToadSounds.instance.JumpFullyCharged);
									m_bChargeMaxReached = true;
                                }
                            }

							m_NormalizedCharge = m_ChargingTime / m_MaxCharge;

							//Cancel jump if too much time passed
							if (m_ClickTime > 2.5f)
							{
								CancelJump();

								m_ChargeSource.clip = MusicManager.PickRandomFromArray(ToadSounds.instance.JumpCancel);
                                m_ChargeSource.pitch = 1f;
                                m_ChargeSource.volume = 1.0f;
								m_ChargeSource.Play();
							}
						} //We are attached to a platform and charging
					} //Frog is static, can charge if pressed
				}
			} //if (ToadCon.StartCharge() || ToadCon.KeepCharge())

			// A cancel gesture counts only when this frame's charge code did not already act.
			if (!bChargeHandled && m_bCharging && ToadCon.CancelCharge())
			{
				CancelJump();
			}

			if (!bChargeHandled && !m_bCharging)
            {
				// The physics might not simulate in a constant framerate.
				// Whenever the square decides to simulate there might have been many frames of time that have passed.
				// In order to fix it we collect all the time since the last physics simulation ended and simulate until we're caught up with current time.
				float fStiffness = 350f;
				float fDamping = 15f;
                float fTimeToAdvance = Time.fixedDeltaTime;
				m_fSquishSimulationTime += Time.deltaTime;
				while (m_fSquishSimulationTime > fTimeToAdvance)
				{
					// A damped spring pulls the squish back to 1. For example, squish 2 with
					// velocity 0 over a 0.02 s step gives acceleration -350, velocity -7 and
					// squish 1.86.
					float acceleration = ((1f - m_SquishAmount) * fStiffness) - (m_fSquishVelocity * fDamping);
					m_fSquishVelocity += acceleration * fTimeToAdvance;
					m_fSquishVelocity = Mathf.Clamp(m_fSquishVelocity, -20f, 50f);
					m_SquishAmount += m_fSquishVelocity * fTimeToAdvance;
					m_SquishAmount = Mathf.Clamp(m_SquishAmount, 0.1f, 3f);

					m_fSquishSimulationTime -= fTimeToAdvance;
				}
            }

            // Both are captured before the balloon code, so a press that pops the balloon cannot
            // also flap the wings in the same frame.
            bool bLandedOnPlatform = m_CollidingPlatform != null;
            bool bHadBalloon = m_bInBubble;
            
            if (!m_InUnderWater)
            {
                // The balloon inflates only mid-jump in open air, with no impulse pending,
                // balloons available at the press, no wings left and after the first landing.
                if (ToadCon.ActivatePowerup() && !m_bStatic && m_bJumping && !bLandedOnPlatform && !m_bAddForce && m_bHadBubbleOnPress && !m_bInBubble && m_BubblePoweups > 0 && !m_bInWater && m_WingsPowerup == 0 && m_bHadFirstLand)
                {
                    MusicManager.instance.PlayGeneralClip(ToadSounds.instance.BalloonUp);
                    m_bInBubble = true;
                    m_BubblePoweups--;
                    HUD.instance.UpdateBubbles(m_BubblePoweups);
                    if (OnBubbleChanged != null)
                        OnBubbleChanged(m_bInBubble);
                }
                else if (m_bInBubble)
                {
                    // Landing, another press or entering water pops the balloon and resets the
                    // last jump size to 0.
                    if (m_CollidingPlatform != null || ToadCon.ActivatePowerup() || m_bInWater)
                    {
                        if (m_BubblePoweups == 0)
                            m_ToadExtras.ShowTank(false);

                        m_fLastJumpSize = 0f;
                        m_Bubble.enabled = false;
                        m_bInBubble = false;
                        MusicManager.instance.PlayGeneralClip(ToadSounds.instance.BalloonDown);
                        if (OnBubbleChanged != null)
                            OnBubbleChanged(m_bInBubble);
                    }
                }
            }

            if (m_WingsPowerup > 0 && !m_InUnderWater)
            {
                if (!m_bStatic || m_bInWater)
                {
					if (bLandedOnPlatform == false && m_bAddForce == false && bHadBalloon == false)
                    {
                        // A flap needs a press after the first landing and an animation that
                        // accepts a flap; golden wings refill the counter to 5 afterwards.
                        if (ToadCon.ActivatePowerup() && m_bHadFirstLand && m_ToadExtras.WingFlap())
                        {
                            SetupWingFlap();
                            m_WingsPowerup--;
                            if (m_GoldenWings)
                            {
                                m_WingsPowerup = 5;
                            }
                            HUD.instance.UpdateWings(m_WingsPowerup);
                            if (OnWingFlap != null)
                                OnWingFlap();
							if (m_WingsPowerup == 0)
								m_ToadExtras.ShowWings(false);
                        }
                    }
                }
            } //if (m_WingsPowerup > 0)


			bool bIsJumping;

			if (ToadCon.ActivateTongue(out v2SwipeDirection, out bIsJumping))
			{
				m_Tongue.StartTongue(v2SwipeDirection, bIsJumping);
			}

            if (m_bStatic)
            {
                m_bCanPlayFallToDeathSound = true;
            }

            // Idle time grows only while the toad stands without charging; the quick re-jump check
            // reads it on release.
            if (m_bStatic && !m_bCharging)
            {
                m_fTimeIdle += Time.deltaTime;
            }

			// Maps squish from the range 1 to max onto 0 to 1; for example, 1.5 with a max of 2
			// gives 0.5.
			m_NormalizedSquish = (m_SquishAmount - 1f) / (m_MaxSquishAmount - 1f);
			// Releasing the button while static launches only a charge that was not cancelled.
			// Either way, charging is allowed again and the cancel mark is cleared.
			if (ToadCon.EndCharge() && m_bStatic)
            {
                if (!m_CancelJumpReached && m_bCharging)
                {                    

					// Cutting vertical speed to 20% keeps leftover platform motion from adding to
					// the impulse queued for FixedUpdate.
					m_RigidBody2D.velocity = new Vector3(m_RigidBody2D.velocity.x, m_RigidBody2D.velocity.y * 0.2f, 0f);

					m_bAddForce = true;

                    m_ChargeSource.Stop();
                    m_JumpSource.Stop();

					// A charge within 0.05 of the minimum plays the small release clip.
					if (m_ChargingTime <= m_MinCharge + 0.05f)
					{
						m_JumpSource.clip = MusicManager.PickRandomFromArray(ToadSounds.instance.JumpReleaseSmall);
					}
					else
					{
						m_JumpSource.clip = MusicManager.PickRandomFromArray(ToadSounds.instance.JumpRelease);
					}

                    m_JumpSource.volume = 1f;
                    m_JumpSource.pitch = 1f;
                    m_JumpSource.Play();

                    m_bStatic = false;
					m_bCharging = false;
					m_bInWater = false;

					m_fStaticTime = 0;

					m_ChargingTime = Mathf.Clamp(m_ChargingTime, m_MinCharge, m_MaxCharge);
					m_NormalizedCharge = m_ChargingTime / m_MaxCharge;

					if (m_NormalizedCharge > 0.5f)
					{
						// Volume rises from 0 at half charge to 1 at full; for example, 0.75 gives
						// 0.5.
						MusicManager.instance.PlayGeneralClip(ToadSounds.instance.JumpMainPower, (m_NormalizedCharge - 0.5f) * 2f);
					}

                    if (m_CollidingPlatform != null)
                    {
						if (m_InCave)
						{
							m_FirstLandInCave = false;
						}

						//Invoke jump event
						Platform PlatformComponent = m_CollidingPlatform.GetComponent<Platform>();
						if (PlatformComponent != null && OnJumpFromPlatform != null)
							OnJumpFromPlatform(PlatformComponent, m_NormalizedCharge);

						//Play jump away sound
						if (PlatformComponent != null)
							ToadSounds.instance.MakeJumpAwaySound(PlatformComponent, m_NormalizedCharge);
                    }

					m_fLastJumpSize = m_NormalizedCharge;
					float fMin = (m_MinCharge / m_MaxCharge);
					float fMinCharge = m_MinCharge * m_FrogGlobalScale;
					// For example, with global scale 1, min 0.04 and max 1.5 the threshold is 0.2
					// + 0.04 - 0.0267 = 0.213, so any jump above that normalized size counts as
					// big.
					m_bLastJumpIsBig = m_fLastJumpSize > (0.2f + fMinCharge - fMin) *  Mathf.Sqrt(m_FrogGlobalScale);

					if (m_CollidingPlatform != null)
					{
						Platform PlatformComponent = m_CollidingPlatform.GetComponent<Platform>();
						if (PlatformComponent != null)
							PlatformComponent.FrogJumpedFromMe();
					}

					// Jumping within 0.25 s of becoming idle counts as a quick jump score event.
					if (m_fTimeIdle < 0.25f)
                    {
                        SpecialScoreEvent(1);
                    }
                    m_fTimeIdle = 0;

                    m_LastJumpPosition = m_Transform.position;

					// Line of sight is spent only on jumps above one sixth of full charge.
					if (m_SeeLineOfSight > 0 && m_NormalizedCharge > (1f/6f))
					{
						m_SeeLineOfSight--;
						HUD.instance.UpdateTarget(m_SeeLineOfSight);
					}
                }
				m_PreLandingJumpChargeAllowed = true;
				m_CancelJumpReached = false;
			}
            
			// Squash and stretch: x grows and y shrinks by the same factor, keeping the area
			// constant. For example, squish 2 gives 1.3, so x is scaled by 1.3 and y by 1/1.3.
			float fAdd = (m_SquishAmount - 1f) * 0.3f + 1f;
			m_Transform.localScale = new Vector3(m_FrogVisualScale * m_FrogGlobalScale * fAdd, m_FrogVisualScale * m_FrogGlobalScale / fAdd, 1f);

            Vector2 RelativeVelocity = m_RigidBody2D.velocity;
            if ( m_CollidingPlatform != null )
            {
				// Speed is measured against the platform's velocity at the toad's point, so riding
				// a moving platform still counts as standing still.
				RelativeVelocity -= m_CollidingPlatform.GetComponent<Rigidbody2D>().GetPointVelocity(m_Transform.position);
			}
            // Slow relative or absolute speed, or riding a fragment, lets the toad become static
            // after 0.05 s on a platform or in water. Flapping wings or fast motion clears static
            // and charging, and charging is allowed again unless the button is held.
            if ( RelativeVelocity.magnitude < 2f || m_RigidBody2D.velocity.magnitude < 2f || m_BrokenBit != null )
            {
				if (!m_ToadExtras.IsWingFlapping())
                {
					if ( m_CollidingPlatform != null || m_bInWater )
					{
						m_fStaticTime += Time.deltaTime;
						if (m_fStaticTime > 0.05f)
						{
							m_bStatic = true; //don't set to false - if the player holds in the middle of the air we dont want to invalidate the static state
						}
					}
					else
					{
						m_bStatic = false;
						m_bCharging = false;
						if (!ToadCon.KeepCharge())
							m_PreLandingJumpChargeAllowed = true;

						m_fStaticTime = 0;
					}
				}
				else
				{
					m_bStatic = false;
					m_bCharging = false;
					if (!ToadCon.KeepCharge())
						m_PreLandingJumpChargeAllowed = true;

					m_fStaticTime = 0;
				}
            }
            else
            {
				m_bStatic = false;
				m_bCharging = false;
				if (!ToadCon.KeepCharge())
					m_PreLandingJumpChargeAllowed = true;

				m_fStaticTime = 0;
            }

            if ( m_bInWater )
            {
                // Standing on a platform keeps the water timer at 0.
                if (m_CollidingPlatform != null)
                {
                    m_fTimeInWater = 0;
                }
                m_fTimeInWater += Time.deltaTime;
				// The toad leaves water when it is above the death line and either standing static
				// on a platform or jumping. Otherwise, after 0.2 s in water without a platform,
				// OnLandInWater fires once and the jump ends.
				if ( m_Transform.position.y > m_fDeathY && ((m_CollidingPlatform != null && m_bStatic) || m_bJumping) )
				{
					m_bInWater = false;
				}
				else
				{
					float fMinTimeInWater = 0.2f;
					if ( m_fTimeInWater > fMinTimeInWater && !m_bLandInWaterTriggered && m_CollidingPlatform == null )
					{
						m_bLandInWaterTriggered = true;
						if (OnLandInWater != null)
							OnLandInWater();

						if (m_bJumping)
						{
							m_bJumping = false;
						}
					}
				}
            }
			else if (m_Transform.position.y < m_fDeathY)
			{
				if (m_InUnderWater)
				{
					//We are in an under water environment section
				}
				else if (!m_bInWater && !m_bAddForce && !m_bJustAddedForce && !m_bInWater && (!m_bJumping || m_bPastJumpHighPoint))
				{
					m_bInWater = true;
					m_fTimeInWater = 0f;
					m_bLandInWaterTriggered = false;
					m_BrokenBit = null;
					m_ToadExtras.Splash();
				}
			}
        }
		// This switch happens at the end of the frame, so Playing logic first runs on the next
		// frame.
		if (GameState == GameStatus.PreStartPlaying)
		{
			GameState = GameStatus.Playing;
			m_PreLandingJumpChargeAllowed = true;
			m_bCharging = false;
		}

        SetupSprite();
        m_PuppetFrog.UpdateAnimationParams();
    }

	/// <summary>
	/// Stops the charge and the toad, blocks a new charge until the button is released, and marks
	/// the cancel so the release does not launch.
	/// </summary>
	void CancelJump()
	{
		m_ChargeSource.Stop();
		m_bCharging = false;
		m_RigidBody2D.velocity = new Vector3(0f, 0f, 0f);
		m_bJumping = false;
		m_PreLandingJumpChargeAllowed = false;
		m_CancelJumpReached = true;
	}

    /// <summary>
    /// When dead, the tongue is hidden and, unless the crane holds the toad, it sinks 0.35 units
    /// per second. While alive without the balloon, it tracks the peak upward speed during a jump
    /// and zeroes it on the ground.
    /// </summary>
    private void SetupSprite()
    {
        if (IsDead())
        {
            if ( CraneToadGrabber.instance.m_bGrabbingToad )
            {
                m_Tongue.HideTongue();
            }
            else
            {
                Vector3 pos = m_Transform.position;
                pos.y -= 0.35f * Time.deltaTime;
                m_Transform.position = pos;
                m_Tongue.HideTongue();
            }
        }
        else if (!m_bInBubble)
        {
            if (m_bJumping)
            {
				m_fMaxJumpVel = Mathf.Max(m_Velocity.y, m_fMaxJumpVel);
            }
            else
            {
                m_fMaxJumpVel = 0f;
            }
        }

        bool bFallingToDeath = false;

		if (bFallingToDeath && !m_bFallToDeath)
		{
			if (m_bCanPlayFallToDeathSound)
			{
				m_bCanPlayFallToDeathSound = false;
			}
		}
		m_bFallToDeath = bFallingToDeath;
    }

    public void SpecialScoreEvent(int ScoreEvent)
    {
        // BasePoints is 0, so every event currently adds 0 points.
        int BasePoints = 0;
        int points = 0;
        // Each case multiplies BasePoints by the event's weight, for example 25 for event 8; ids
        // outside 1 to 8 leave points at 0.
        switch (ScoreEvent)
        {
            case 1: //normal jump
                points = BasePoints;
                break;
            case 2: //wings
                points = BasePoints * 3;
                break;
            case 3: //balloon
                points = BasePoints * 2;
                break;
            case 4: //short jump to very narrow platform
                points = BasePoints * 5;
                break;
            case 5:
                points = BasePoints * 8;
                break;
            case 6:
                points = BasePoints * 10;
                break;
            case 7:
                points = BasePoints * 15;
                break;
            case 8: //kill owl with tongue
                points = BasePoints * 25;
                break;
        }
        Score += points;
    }

	public void PlayPosterTakenSound()
	{
		MusicManager.instance.PlayGeneralClip(ToadSounds.instance.CollectPoster);
	}

    #region Collision Detection
	        
    /// <summary>
    /// Runs once after each physics step. With no platform, up is vertical. A steep contact, with
    /// normal y below 0.3 (more than about 72.5° from vertical), removes friction, treats up as
    /// vertical and releases the platform unless charging.
    /// </summary>
    private void FindFrogUp()
    {
        if (!bHadFixedUpdate)
        {
            return;
        }

        if (m_CollidingPlatform == null)
        {
			CollisionNormalAccumulator = new Vector2(0.0f, 1.0f);
        }

		// A near-zero sum, where normals cancel out, keeps the previous target up.
		if (CollisionNormalAccumulator.magnitude > 0.1f)
			CollisionNormalAccumulator.Normalize();
		else
			CollisionNormalAccumulator = m_vTargetUp;

		float fMaxFriction = 6;
		
		if (CollisionNormalAccumulator.y < 0.3f)
		{
			fMaxFriction = 0f;

			CollisionNormalAccumulator = new Vector2(0.0f, 1.0f);
			//Check if the collision ended
			if (m_CollidingPlatform != null && !m_bCharging)
			{
				m_PrevPlatform = m_CollidingPlatform.GetComponent<Platform>();
				m_CollidingPlatform = null;
			}
		}

		m_Collider2D.sharedMaterial.friction = fMaxFriction;
		// Friction 6 adds 2 to y, tilting the target toward vertical. For example, the normal
		// (0.6, 0.8) becomes (0.6, 2.8), about (0.21, 0.98) once normalized.
		m_vTargetUp = new Vector3(CollisionNormalAccumulator.x, CollisionNormalAccumulator.y + fMaxFriction / 3f, 0.0f);
		m_vTargetUp.Normalize();
		CollisionNormalAccumulator = new Vector2(0.0f, 0.0f);
		bHadFixedUpdate = false;
    }

	/// <summary>
	/// Claims the collider as the platform, stops the lost-contact timer, adds the contact normals
	/// and starts the squish from impact speed; for example, vy = -5 gives a squish velocity of 10.
	/// A falling or static toad that is jumping, and not just launched, has its velocity trimmed
	/// and its jump ended.
	/// </summary>
	void AttemptLandOnPlatform(Collision2D col)
	{
        m_CollidingPlatform = col.collider.transform;
        m_fSquishVelocity = -m_Velocity.y * 2f;
        m_LastPlatformPosition = m_Transform.position;
		m_TimeSinceLostCollision = -1;
		m_TimeInCollisionWithPlatform = 0f;
		m_PrevPositionRelativeToPlatform = col.collider.transform.InverseTransformPoint(m_Transform.position);

		for (int i = 0; i < col.contacts.Length; i++)
        {
            ContactPoint2D ContactPoint = col.contacts[i];
            CollisionNormalAccumulator += ContactPoint.normal;
        }

        if (m_bJumping && !m_bJustAddedForce)
        {
            if (m_Velocity.y < -Mathf.Epsilon || m_bStatic == true)// velocity check prevents jump end after jump was triggered from croc
            {
                // A kinematic platform stops the toad dead. Otherwise x is clamped to the range -1
                // to 2, and upward y is zeroed.
                if (col.rigidbody.isKinematic)  //apparently sometimes the frog does land on the other platform but still has lingering velocity
                {
                    m_RigidBody2D.velocity = new Vector2(0f, 0f);
                }
                else if (m_RigidBody2D.velocity.y > 0)
                {
                    m_RigidBody2D.velocity = new Vector2(Mathf.Clamp(m_RigidBody2D.velocity.x, -1f, 2f), 0f);
                }
                else
                {
                    m_RigidBody2D.velocity = new Vector2(Mathf.Clamp(m_RigidBody2D.velocity.x, -1f, 2f), m_RigidBody2D.velocity.y);
                }

                m_bJumping = false;
				// First-landing bookkeeping, the landing event and the cave and golden lily
				// triggers run only when OnLandOnPlatform has a subscriber.
				if (OnLandOnPlatform != null)
				{
					if (!m_bHadFirstLand)
					{
						m_FirstLandX = m_Transform.position.x;
						m_bHadFirstLand = true;
						MusicManager.instance.ForceStartMusic();
					}
					Platform PlatformComponent = m_CollidingPlatform.GetComponent<Platform>();
					if (PlatformComponent != null)
					{
						if (OnLandOnPlatform != null)
							OnLandOnPlatform(PlatformComponent);

						if (PlatformComponent.IsOfType(Platform.PlatformType.Cave))
						{
							FrogWentIntoCave();
						}

						if (PlatformComponent.IsOfType(Platform.PlatformType.GoldenLily))
						{
							FrogWentUnderWater();
						}
					}
				}
			}
        }
    }

	/// <summary>
	/// Staying on the current platform for more than 0.2 s ends a jump that the first contact did
	/// not end, and fires the landing event. Downward-facing normals are flipped before they are
	/// added, so every contact pushes the target up upward.
	/// </summary>
	private void OnCollisionStay2D(Collision2D col)
    {
        if (col.collider.transform == m_CollidingPlatform)
        {
			m_TimeInCollisionWithPlatform += Time.fixedDeltaTime;

			if (m_TimeInCollisionWithPlatform > 0.2f)
			{
				if (m_bJumping)
				{
					m_bJumping = false;
					Platform PlatformComponent = m_CollidingPlatform.GetComponent<Platform>();
					if (PlatformComponent != null && OnLandOnPlatform != null)
						OnLandOnPlatform(PlatformComponent);
				}
			}


			m_TimeSinceLostCollision = -1;

            for (int i = 0; i < col.contacts.Length; i++)
            {
				ContactPoint2D ContactPoint = col.contacts[i];
				if (ContactPoint.normal.y < 0f)
				{
					CollisionNormalAccumulator -= ContactPoint.normal;
				}
                else
				{
					CollisionNormalAccumulator += ContactPoint.normal;
				}
			}
        }
        else if (m_CollidingPlatform == null)
        {
           // Contact with any collider while no platform is claimed is treated as a landing.
           AttemptLandOnPlatform(col);
		}
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        if (col.collider.transform == m_CollidingPlatform)
        {
			// Starts the 0.2 s countdown that Update uses to release the platform.
			m_TimeSinceLostCollision = 0f;
        }
    }

	private void OnCollisionEnter2D(Collision2D col)
	{
		// Only polygon colliders count. The landing sound uses the impact speed, and touching
		// another collider while on a fragment detaches the toad from it.
		if (col.collider.GetType() == typeof(PolygonCollider2D))
        {
			Platform PlatformComponent = col.collider.GetComponent<Platform>();
			if (PlatformComponent != null)
				ToadSounds.instance.MakeLandingSound(PlatformComponent, m_Velocity.magnitude);
            if (m_CollidingPlatform == null)
            {
                AttemptLandOnPlatform(col);
            }
            else if (m_CollidingPlatform == col.collider.transform)
			{ //The collider touched is the same m_CollidingPlatform
				m_TimeSinceLostCollision = -1;
			}
			else if (m_BrokenBit != null)
			{
				m_BrokenBit = null;
			}
        }
    }

    void LateUpdate()
    {
        // The impulse has been applied by now, so the jump vector goes back to (1, 2) and a custom
        // vector affects one jump only.
        if (m_bJustAddedForce)
        {
            m_JumpOutVector = new Vector3(1, 2, 0);
            m_bJustAddedForce = false;
        }

		m_Velocity = m_RigidBody2D.velocity;

		if ( m_BrokenBit != null )
		{
			// Rebuilds the toad's pose from the stored offsets, so it moves and turns with the
			// fragment.
			m_Transform.position = m_BrokenBit.transform.TransformPoint( m_ToadRelativePosition_ToBrokenBit );
			m_Transform.rotation = m_ToadRelativeRotation_ToBrokenBit * m_BrokenBit.transform.rotation;               

		}
	}

    public float GetCurrenJumpForceAmount()
    {
		// Force grows with the square root of the charge fraction. For example, charge 0.375 of
		// 1.5 gives 0.5, which times a jump scale of 7 gives 3.5.
		return Mathf.Pow(m_ChargingTime / m_MaxCharge, 0.5f) * m_FrogJumpScale * Frog.instance.m_FrogGlobalScale;
    }

	/// <summary>
	/// Same formula for any charge time, without touching m_ChargingTime.
	/// </summary>
	public float GetJumpForceAmountForCharge(float fChargeTime)
	{
		return Mathf.Pow(fChargeTime / m_MaxCharge, 0.5f) * m_FrogJumpScale * Frog.instance.m_FrogGlobalScale;
	}

    void FixedUpdate()
    {
		if ( m_UsePhysicsSmoothing )
		{
			m_fCurPhysicsSmoothingDeltaTime -= Time.fixedDeltaTime;			
		}

		if (GameState == GameStatus.InStartScreen)
		{
			// While in the start screen, the body and the transform are pinned to the spawn each
			// step.
			m_RigidBody2D.position = m_vStartingPos;
			m_Transform.position = m_vStartingPos;
			return;
		}
		bHadFixedUpdate = true;
        if (m_bAddForce)
        {
			float JumpStrengthTemp = GetCurrenJumpForceAmount();

			Vector2 v2JumpForce = m_JumpOutVector * JumpStrengthTemp;
			// Dividing by the step length means that one step of AddForce changes velocity by
			// vector * strength / mass. For example, (1, 2) * 3.5 with mass 1 gives (3.5, 7).
			v2JumpForce /= Time.fixedDeltaTime;

			m_bInWater = false;
			m_RigidBody2D.AddForce(v2JumpForce);
			m_bJustAddedForce = true;
			m_bAddForce = false;
			m_bJumping = true;
            m_bPastJumpHighPoint = false;
            m_PuppetFrog.JumpIsStarting();

			if (m_CollidingPlatform != null)
			{
				// The platform gets the equal and opposite force at the toad's position, then is
				// released as the previous platform.
				m_CollidingPlatform.GetComponent<Rigidbody2D>().AddForceAtPosition(-v2JumpForce, m_Transform.position);
				m_TimeSinceLostCollision = -1;
				m_PrevPlatform = m_CollidingPlatform.GetComponent<Platform>();
				m_CollidingPlatform = null;
				m_BrokenBit = null;
			}
        }

        if (m_bInBubble && m_Velocity.y < 0 && !m_InUnderWater)
        {
			// The coefficient is negative and vy is negative, so the force points up in proportion
			// to fall speed; for example, -8 * -4 gives +32.
			m_RigidBody2D.AddForce(new Vector2(0, m_ToadSkillBalloonDownCoeff * m_Velocity.y));
        }

        if (m_InUnderWater)
        {
			float fDepth = (m_fDeathY - 0.25f) - m_Transform.position.y;
			fDepth = Mathf.Clamp(fDepth, 0f, 6f);
			Vector2 Force = new Vector2(0f, fDepth * 0);
			m_RigidBody2D.AddForce(Force);
            // Underwater there is no gravity, velocity is damped (x at 0.2, y at 1), and a
            // constant push of (1.6, ±4) moves the toad right, up with the balloon and down
            // without it.
            m_RigidBody2D.gravityScale = 0f;
			Force.x = -0.2f * m_RigidBody2D.velocity.x;
			Force.y = -1f * m_RigidBody2D.velocity.y;
			m_RigidBody2D.AddForce(Force);

            if (m_bInBubble)
            {
                m_RigidBody2D.AddForce(new Vector2(1.6f, 4f));
            }
            else
            {
                m_RigidBody2D.AddForce(new Vector2(1.6f, -4f));
            }
        }
        else if (m_bInWater && !m_bAddForce && !m_bJustAddedForce && (!m_bJumping || m_bPastJumpHighPoint))
        {
            
			// Depth below the surface line is clamped to 0 to 6. Gravity fades to zero over the
			// first unit of depth and buoyancy adds 20 per unit; for example, 0.5 deep halves
			// gravity and adds 10 upward.
			float fDepth = (m_fDeathY - 0.25f) - m_Transform.position.y;
			fDepth = Mathf.Clamp(fDepth, 0f, 6f);
			m_RigidBody2D.gravityScale = m_JumpSpeedup * (1f - Mathf.Clamp01(fDepth));
			Vector2 Force = new Vector2(0f, fDepth * 20f);
			m_RigidBody2D.AddForce(Force);

			m_RigidBody2D.AddForce(new Vector2(5.0f, 0f));

			if (!m_bJumping || m_Velocity.y < 0)
			{
				// When not rising, velocity is damped in proportion to how far below y = 0 the
				// toad is.
				Force = -m_RigidBody2D.velocity * (-m_Transform.position.y);
				m_RigidBody2D.AddForce(Force);
			}
        }
        else
        {
            m_RigidBody2D.gravityScale = m_JumpSpeedup;
        }

        //static rigidbodies are considered "Designer controlled." They do not move when physics
        //forces are applied. This gives you the freedom to move a static rigidbody with iTween,
        //Animation or by directly setting the transform.position in a script. Then physics forces,
        //once applied, will not change the position or rotation of the Rigidbody. So, we
        //must add some code here manually to add relative velocity to the FROG if it's
        //currently colliding with a moving platform

        if ( m_CollidingPlatform != null && !m_bJumping )
        {
			// Pulls the toad toward the platform's velocity and moves it by the platform's own
			// motion using the stored local position, which it then stores again.
			Platform PlatformComponent = m_CollidingPlatform.GetComponentInParent<Platform>();
			if (PlatformComponent != null && PlatformComponent.MovingPlatform)
			{
				Vector2 vRelativeVelocity = PlatformComponent.GetComponent<Rigidbody2D>().velocity - m_RigidBody2D.velocity;
				m_RigidBody2D.AddForce(vRelativeVelocity * 50f/ m_JumpSpeedup);

				// Adding the difference sets the position to the platform's transform of the
				// stored local point.
				m_Transform.position += m_CollidingPlatform.transform.TransformPoint(m_PrevPositionRelativeToPlatform) - m_Transform.position;
				m_PrevPositionRelativeToPlatform = m_CollidingPlatform.transform.InverseTransformPoint(m_Transform.position);
			}
        }

		// The cross product's z sign tells which way to rotate so the toad's up points along
		// m_vTargetUp; the torque size scales with that misalignment.
		Vector3 v3AngularDirection = Vector3.Cross(m_Transform.up, m_vTargetUp);
		m_RigidBody2D.AddTorque(v3AngularDirection.z * 10 * m_FrogGlobalScale);
		
        // Snapshots the velocity after this step's forces, for the next Update.
        m_Velocity = m_RigidBody2D.velocity;
    }
    #endregion //Collision Detection
}
