/*
 * Plays the frog's sound effects through MusicManager. These are landing and jump-off sounds
 * chosen by platform type and scaled by speed or jump size, water landings, and delayed creaks
 * from tilting platforms. Awake subscribes to the frog's water-landing, jump and croc-kick events.
 * TrackCreaking arms a creak by storing a platform body and a clip bank in fields shared with
 * TrackCreakRoutine. The routine plays one random creak once the body spins fast enough, and the
 * jump and croc-kick events disarm it by clearing those fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This singleton will handle only specific sounds - no music...
public class ToadSounds : MySingleton<ToadSounds>
{
/////////////////////////////////////////
    // GROUPS FOR LANDING
    public AudioClip[ ] CloudLanding;
    public AudioClip[ ] GeneralLanding;
    public AudioClip[ ] GeneralLanding_Heavy;
    public AudioClip[ ] MushroomLanding;
    public AudioClip[ ] WaterLanding;
    public AudioClip[ ] WoodLanding;

    // GROUPS FOR SINKING THINGS
    public AudioClip[ ] BoatCreaks;
    public AudioClip[ ] FloaterSplishes;
    public AudioClip[ ] MushroomCreaks;
    public AudioClip[ ] LeafCreaks;
    public AudioClip[ ] BranchCreaks;
    public AudioClip[ ] SignpostCreaks;
    public AudioClip BoatSinkLoop;

    // GROUPS FOR GETTING BUGS
    public AudioClip[ ] ToadTongue;
    public AudioClip[ ] BugCaught;
    public AudioClip[ ] BugSwallowed;
    public AudioClip[ ] BugEatenPerType;

    // GROUPS FOR IDLE STUFF
    public AudioClip[ ] ToadIdleScratch1;
    public AudioClip[ ] ToadIdleScratch2;
    public AudioClip[ ] ToadIdleYoyo;

    // GROUPS FOR JUMPING
    public AudioClip[ ] JumpCharge;
    public AudioClip[ ] JumpCancel;
    public AudioClip[ ] JumpRelease;
    public AudioClip[ ] JumpReleaseSmall;
    public AudioClip[ ] JumpMainPower;
    public AudioClip[ ] JumpFullyCharged;
    public AudioClip[ ] WingFlaps;
    public AudioClip[ ] WingFlapFromWater;
    public AudioClip[ ] WingFlapGolden;
    public AudioClip[ ] BalloonUp;
    public AudioClip[ ] BalloonDown;
    public AudioClip[ ] HippoMove;
    public AudioClip[ ] HippoBounce;

    // GROUPS FOR FLOATING PLATFORMS
    public AudioClip[ ] FloatingPlatform_Crack;
    public AudioClip[ ] FloatingPlatform_Break;
    public AudioClip[ ] FloatingPlatform_Splash;

    // GROUPS FOR BLIMP
    public AudioClip[ ] Princess_Start;
    public AudioClip[ ] Princess_Blimp;

    public AudioClip[ ] CollectPoster;
    public AudioClip[ ] StartGame;

    // MISC
    public AudioClip EnterCave;
    public AudioClip LeaveCave;
    public AudioClip EnterUnderwater;
    public AudioClip LeaveUnderwater;
    public AudioClip LeaveSky;

    private AudioSource m_Landing;
    private AudioSource m_BoatSinkLoop;

    /// <summary>
    /// Shared with TrackCreakRoutine; clearing either field ends its polling loop.
    /// </summary>
    AudioClip[ ] m_CurrentCreakBank = null;
    Rigidbody2D m_CurrentCreakRB = null;

void Awake ()
    {
        Frog.OnLandInWater += Frog_OnLandInWater;
        Frog.OnJumpFromPlatform += Frog_OnJumpFromPlatform;
        Frog.OnKickByCroc += Frog_OnKickByCroc;
        // Frog_OnLandInWater checks this source and holds back the water sound while it is
        // playing.
        m_Landing = gameObject.AddComponent<AudioSource>();
    }

    // Update is called once per frame
	void Update () {
        // MakeLandingSound reads this timer to keep landing sounds at least 0.2 s apart.
        m_TimeSinceLastLandingSound += Time.deltaTime;
    }
    
    /// <summary>
    /// Cancels any armed creak, so none plays after the frog is kicked off.
    /// </summary>
    void Frog_OnKickByCroc() {
        if (m_TrackingCoroutine != null)
        {
            StopCoroutine(m_TrackingCoroutine);
            m_TrackingCoroutine = null;
        }

        m_CurrentCreakRB = null;
        m_CurrentCreakBank = null;
    }

    /// <summary>
    /// Leaving a platform disarms any creak still armed from the landing.
    /// </summary>
    void Frog_OnJumpFromPlatform( Platform p , float JumpNormalizedStrength) {
        if (m_TrackingCoroutine != null)
        {
            StopCoroutine(m_TrackingCoroutine);
            m_TrackingCoroutine = null;
        }

        m_CurrentCreakRB = null;
        m_CurrentCreakBank = null;
    }

    /// <summary>
    /// Only platforms with a Rigidbody2D can creak, and a new track replaces any running one.
    /// </summary>
    void TrackCreaking(Platform p, AudioClip[] arrCreakBank) {
        Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            if (m_TrackingCoroutine != null)
            {
                StopCoroutine(m_TrackingCoroutine);
                m_TrackingCoroutine = null;
            }

            m_CurrentCreakRB = rb;
            m_CurrentCreakBank = arrCreakBank;
            m_TrackingCoroutine = TrackCreakRoutine();
            StartCoroutine(m_TrackingCoroutine);
        }
    }

    /// <summary>
    /// Polls once per frame. When the body's angular velocity goes past 5 degrees per second, it
    /// plays one random clip from the bank and clears both fields.
    /// </summary>
    IEnumerator TrackCreakRoutine() {
        while (m_CurrentCreakRB != null && m_CurrentCreakBank != null)
        {
            if (Mathf.Abs(m_CurrentCreakRB.angularVelocity) > 5f) {
                MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(m_CurrentCreakBank));
                m_CurrentCreakBank = null;
                m_CurrentCreakRB = null;
                yield break;
            }
            yield return null;
        }

        while (true) {
            Debug.Log("Still alive - WHY???????????????????????");
            yield return null;
        }
    }
    
    Platform m_LastLandedPlatform;
    float m_TimeSinceLastLandingSound = 0;
    IEnumerator m_TrackingCoroutine;

    /// <summary>
    /// Volume runs from 0.35 at jump size 0 to 1 at size 1 or more, so 0.5 gives 0.675. The type
    /// checks are independent, so a platform of several types can play several sounds. Clearing the
    /// last landed platform lets the next Totem landing sound again.
    /// </summary>
    public void MakeJumpAwaySound(Platform FromPlatform, float fJumpSize) {
        m_LastLandedPlatform = null;
        var scaledVolume = Mathf.Clamp01(fJumpSize)*0.65f + 0.35f;
        if (FromPlatform.IsOfType(Platform.PlatformType.Log) ||
            FromPlatform.IsOfType(Platform.PlatformType.Lily) ||
            FromPlatform.IsOfType(Platform.PlatformType.Turtle) 
            )
        {
            MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(FloaterSplishes), scaledVolume);
        }
        if (FromPlatform.IsOfType(Platform.PlatformType.Boat) ||
            FromPlatform.IsOfType(Platform.PlatformType.Barrel)
            )
        {
            // Larger jumps from boats and barrels creak, while smaller ones only splash.
            if (fJumpSize > .35f)
            {
                MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(BoatCreaks), scaledVolume);
            }
            else {
                MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(FloaterSplishes), scaledVolume);
            }
        }
        if (FromPlatform.IsOfType(Platform.PlatformType.Leaf)  ||
            FromPlatform.IsOfType(Platform.PlatformType.Flower))
        {
            TrackCreaking(FromPlatform, LeafCreaks);
        }
        if (FromPlatform.IsOfType(Platform.PlatformType.Branch) )
        {
            TrackCreaking(FromPlatform, BranchCreaks);
        }
        if (FromPlatform.IsOfType(Platform.PlatformType.DistanceSign))
        {
            MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(SignpostCreaks), scaledVolume);
        }
    }

	public void MakeLandingSound(Platform LandedPlatform, float fVelocityMagnitude) {
        // Drops a landing that comes within 0.2 s of the last one played. It also drops a repeat
        // landing on the same Totem with no jump-away in between.
        if (m_TimeSinceLastLandingSound < 0.2f )
        {
            return;
        }
        if (m_LastLandedPlatform == LandedPlatform && LandedPlatform.IsOfType(Platform.PlatformType.Totem)) {
            return;
        }

        m_TimeSinceLastLandingSound = 0;
        m_LastLandedPlatform = LandedPlatform;

        // Speed 5 or less maps to 0.35 and 35 or more to 1; speed 20 gives 0.5 and a volume of
        // 0.675.
        var normalizedSound = Mathf.Clamp01((fVelocityMagnitude - 5) / (35 - 5));
        var scaledVolume = 0.35f + normalizedSound * 0.65f;

        // Cloud landings play only the cloud clips, because every other type check sits inside the
        // else branch.
        if (LandedPlatform.IsOfType(Platform.PlatformType.Cloud)) {
            MusicManager.instance.PlayGeneralClip(CloudLanding);
        } else {
			MusicManager.instance.PlayGeneralClip(GeneralLanding, scaledVolume);
			// The heavy layer fades in above volume 0.5, so a volume of 0.675 plays it at 0.35.
			if (scaledVolume > .5f) {
                MusicManager.instance.PlayGeneralClip(GeneralLanding_Heavy, Mathf.Clamp01( (scaledVolume-.5f)*2f ) );
			}
		if ( LandedPlatform.IsOfType( Platform.PlatformType.Wooden ) ) {
	        MusicManager.instance.PlayGeneralClip(WoodLanding, scaledVolume);
        }

        if (LandedPlatform.IsOfType(Platform.PlatformType.Mushroom)) {
            MusicManager.instance.PlayGeneralClip(MushroomLanding, scaledVolume);
            // A mushroom both plays a landing sound and arms a creak for when it tilts.
            TrackCreaking(LandedPlatform, MushroomCreaks);
        }

        if (LandedPlatform.IsOfType(Platform.PlatformType.Log)||
            LandedPlatform.IsOfType(Platform.PlatformType.Lily) ||
            LandedPlatform.IsOfType(Platform.PlatformType.Turtle))
        {
            MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(FloaterSplishes), scaledVolume);
        }

        if (LandedPlatform.IsOfType(Platform.PlatformType.Boat)||
            LandedPlatform.IsOfType(Platform.PlatformType.Barrel))
        {
            if (scaledVolume > .5f)
            {
                MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(BoatCreaks), scaledVolume);
            }
            else {
                MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(FloaterSplishes), scaledVolume);
            }
        }
        if (LandedPlatform.IsOfType(Platform.PlatformType.Leaf) ||
            LandedPlatform.IsOfType(Platform.PlatformType.Flower) )
        {
            TrackCreaking(LandedPlatform, LeafCreaks);
        }
        if (LandedPlatform.IsOfType(Platform.PlatformType.Branch) )
        {
            TrackCreaking(LandedPlatform, BranchCreaks);
        }
        if (LandedPlatform.IsOfType(Platform.PlatformType.DistanceSign))
        {
            MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(SignpostCreaks), scaledVolume);
        }
            
		}
	}

	/// <summary>
	/// Plays the water landing at full volume unless the m_Landing source is busy.
	/// </summary>
	void Frog_OnLandInWater() {
        if (m_Landing.isPlaying)
        {
            return;
        }
        MusicManager.instance.PlayGeneralClip(WaterLanding, 1.0f);
	}
}
