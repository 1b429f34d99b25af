/*
 * Drives the frog's Animator and sprite skin from the frog's gameplay state. Awake caches
 * parameter hashes and Start looks up the frog and its body renderer, so both must run before the
 * public methods. UpdateAnimationParams runs each frame it is called: it copies the frog's state
 * into Animator parameters, swaps the skin when the saved toad selection changes, and scrubs the
 * jump clip to match physics progress. The other methods are hooks for idle variation, wing flaps,
 * balloon frames and jump start.
 */
using UnityEngine;

public class PuppetFrog : MonoBehaviour
{
	#region Fields

	private Frog m_Frog;
	private Animator m_Animator;

	//animation helpers
	private int HashChargingBool;
	private int HashJumpingBool;
	private int HashJumpCanceledBool;
	private int HashDeadBool;
	private int HashInWaterBool;
	private int HashOnPlatformBool;
	private int HashUnderwaterBool;
	private int HashBalloonActiveBool;
	/// <summary>
	/// Hashes the same path as HashJumpState; it is compared against the full path hash of the
	/// current state.
	/// </summary>
	private int m_FullJumpHash;
	private int HashJumpStrengthFloat;
	private int HashIdleRandFloat;
	private int HashJumpState;
	private int HashWingFlapTrigger;
	private int m_LastIdleRand;
	/// <summary>
	/// Starts far in the past so the first RandomizeToadIdleAnimation call acts at once.
	/// </summary>
	private float m_LastIdleRandTime = -100;
	public Texture2D[] arrBaseSkin;
	public Texture2D[] arrPilotSkin;
	public Texture2D[] arrSenseiSkin;
	public Texture2D[] arrBubbleSkin;
	public Sprite[] arrBaseSprites;
	public Sprite[] arrPilotSprites;
	public Sprite[] arrBubbleSprites;
	public Sprite[] arrSenseiSprites;
	/// <summary>
	/// Starts at 0 and holds the last selection applied, so ReplaceSkin runs only when the saved
	/// value differs from it.
	/// </summary>
	int iSelectedToad;
	public Sprite[] arrBalloonAnimationSprites;

	SpriteRenderer m_ToadBody;

	#endregion

	#region Unity Callbacks

	void Awake()
	{
		//animations
		HashChargingBool = Animator.StringToHash("Charging");
		HashJumpingBool = Animator.StringToHash("Jumping");
		HashJumpCanceledBool = Animator.StringToHash("JumpCanceled");
		HashDeadBool = Animator.StringToHash("Dead");
		HashInWaterBool = Animator.StringToHash("InWater");
		HashOnPlatformBool = Animator.StringToHash("OnPlatform");
		HashUnderwaterBool = Animator.StringToHash("Underwater");
		HashBalloonActiveBool = Animator.StringToHash("BalloonActive");
		HashJumpStrengthFloat = Animator.StringToHash("JumpStrength");
		HashIdleRandFloat = Animator.StringToHash("IdleRand");
		HashWingFlapTrigger = Animator.StringToHash("WingFlap");
		HashJumpState = Animator.StringToHash("Base.Jump");
		m_FullJumpHash = Animator.StringToHash("Base.Jump");
		m_Animator = GetComponent<Animator>();
	}
	
	// Use this for initialization
	void Start ()
	{
		m_Frog = Frog.GetMainFrog();

		m_ToadBody = Frog.instance.transform.Find("Toad_Body").GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Swaps sprites by name: every renderer under the frog, inactive ones included, whose sprite
	/// name matches an entry takes that entry, and the balloon frame array is rewritten the same
	/// way. newSkin must be non-empty because its first texture becomes the tint override.
	/// </summary>
	public void ReplaceSkin(Sprite[] newSkin)
	{
		SpriteRenderer[] arr = Frog.instance.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		foreach( SpriteRenderer spr in arr ) 
		{
			for( int i = 0; i < newSkin.Length; ++i ) 
			{
				if( newSkin[i].name == spr.sprite.name ) 
				{
					spr.sprite = newSkin[i];
				}
			}
		}

		for( int i = 0; i < arrBalloonAnimationSprites.Length; ++i ) 
		{
			for( int j = 0; j < newSkin.Length; ++j ) 
			{
				if( newSkin[j].name == arrBalloonAnimationSprites[i].name ) 
				{
					arrBalloonAnimationSprites[i] = newSkin[j];
				}
			}
		}

		gameObject.GetComponent<ApplySmartTinting>().m_OverrideTexture = newSkin[0].texture;

		Frog.instance.m_Tongue.ReplaceSkin(newSkin);
		Frog.instance.m_ToadExtras.ReplaceSkin(newSkin);
		Frog.instance.DeterminToadSkills();
	}

	/// <summary>
	/// Restores normal playback speed and clears the idle variant, so the next
	/// RandomizeToadIdleAnimation call picks a new variant rather than returning to neutral.
	/// </summary>
	public void JumpIsStarting()
	{
		m_Animator.speed = 1.0f;
		m_LastIdleRand = 0;
		m_Animator.SetFloat(HashIdleRandFloat, 0);
	}

	public void UpdateAnimationParams()
	{
		// While paused nothing is updated, not even a skin change.
		if (GameManager.instance.IsGamePaused())
		{
			return;
		}

		// Number keys 7, 8, 9 and 0 write selections 0 to 3 into the saved settings, and the check
		// below applies the matching skin.
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			SaveGame.instance.m_PlayerSettings.SelectedToad = 0;
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			SaveGame.instance.m_PlayerSettings.SelectedToad = 1;
		}
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			SaveGame.instance.m_PlayerSettings.SelectedToad = 2;
		}
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			SaveGame.instance.m_PlayerSettings.SelectedToad = 3;
		}

		if (iSelectedToad != SaveGame.instance.m_PlayerSettings.SelectedToad)
		{
			iSelectedToad = SaveGame.instance.m_PlayerSettings.SelectedToad;

			switch (iSelectedToad)
			{
			case 0:
				ReplaceSkin(arrBaseSprites);
				break;
			case 1:
				ReplaceSkin(arrPilotSprites);
				break;
			case 2:
				ReplaceSkin(arrBubbleSprites);
				break;
            case 3:
                ReplaceSkin(arrSenseiSprites);
                break;
        }
		}

		m_Animator.SetBool(HashChargingBool, m_Frog.IsCharging());
		m_Animator.SetBool(HashJumpingBool, m_Frog.IsInJump());
		// Counts as canceled once the cancel point is reached or charging has stopped.
		m_Animator.SetBool(HashJumpCanceledBool, m_Frog.m_CancelJumpReached || !m_Frog.IsCharging());
		m_Animator.SetBool(HashDeadBool, m_Frog.IsDead());
		m_Animator.SetBool(HashInWaterBool, m_Frog.IsInWater());
		m_Animator.SetBool(HashOnPlatformBool, m_Frog.m_CollidingPlatform != null);
		m_Animator.SetBool(HashUnderwaterBool, m_Frog.m_InUnderWater);
		m_Animator.SetBool(HashBalloonActiveBool, m_Frog.IsBalloonUp());
		if (m_Frog.IsInJump())
		{
			// The square root compresses the range: a last jump size of 4 gives a strength of 2.
			m_Animator.SetFloat(HashJumpStrengthFloat, Mathf.Sqrt(m_Frog.m_fLastJumpSize));
		}

		//Sync Jump animations 

		AnimatorStateInfo state = m_Animator.GetCurrentAnimatorStateInfo(0);
		AnimatorStateInfo nextState = m_Animator.GetNextAnimatorStateInfo(0);

		// Scrubs only while the jump state is fully current, with no transition pending (next hash
		// 0), and the frog is airborne.
		if (m_FullJumpHash == state.fullPathHash &&
			nextState.fullPathHash == 0 &&
			m_Frog.IsInJump())
		{
			//HIGHLY UNCERTAIN META ANIMATION MAGIC NUMBERS AHEAD. 
			float normTime = m_Frog.GetJumpProgress();
			// jump time is linear in physics, but animation curve decreases
			normTime = Mathf.Pow(normTime, 0.7f);
			// Example: a progress of 0.5 becomes about 0.616 after the power, then is scaled by
			// the clip length.
			normTime *= state.length;
			float jumpStart = state.normalizedTime * state.length;
			// In water the clip is never pulled back behind its current position.
			if (normTime < jumpStart && Frog.instance.IsInWater())
			{
				normTime = jumpStart;
			}
			if (m_Frog.m_bInBubble == false)
				m_Animator.Play(HashJumpState, 0, normTime);
		}
	}

	/// <summary>
	/// Indices past the frame array are ignored.
	/// </summary>
	public void SetBalloonFrame(int i)
    {
		if (i < arrBalloonAnimationSprites.Length)
			m_ToadBody.sprite = arrBalloonAnimationSprites[i];
    }

	public void WingFlap()
	{
		m_Animator.SetTrigger(HashWingFlapTrigger);
	}

	public void RandomizeToadIdleAnimation()
	{
		// Acts at most once per real second, unaffected by time scale. It alternates between a
		// random variant and neutral 0, and neutral gets a wider random speed of 0.5 to 2.
		if (Time.realtimeSinceStartup > m_LastIdleRandTime + 1.0f)
		{
			if (m_LastIdleRand != 0)
			{
				m_LastIdleRand = 0;
				m_Animator.SetFloat(HashIdleRandFloat, 0);
				m_Animator.speed = Random.Range(0.5f, 2.0f);
			}
			else
			{
				// The integer range excludes 6, giving 1 to 5. Only 1, 3 and 4 play a sound.
				m_LastIdleRand = Random.Range(1, 6);

				if (m_LastIdleRand == 1)
				{
					MusicManager.instance.PlayGeneralClip(ToadSounds.instance.ToadIdleScratch1, 1.0f, null, 0.16f);
				}
				if (m_LastIdleRand == 3)
				{
					MusicManager.instance.PlayGeneralClip(ToadSounds.instance.ToadIdleScratch2, 1.0f, null, 0.0f);
				}
				if (m_LastIdleRand == 4)
				{
					MusicManager.instance.PlayGeneralClip(ToadSounds.instance.ToadIdleYoyo, 1.0f, null, 0.0f);
				}
				m_Animator.SetFloat(HashIdleRandFloat, m_LastIdleRand);
				m_Animator.speed = Random.Range(0.9f, 1.4f);
			}
			m_LastIdleRandTime = Time.realtimeSinceStartup;
		}
	}
	#endregion
}
