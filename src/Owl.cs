/*
 * Drives an owl that flies in from the left of the camera to grab the frog and carry it. Update
 * runs the state machine: approach, catch mode when close, caught once the grabber holds the frog,
 * or abort when the frog gets behind, flaps or is kicked by the crocodile. FixedUpdate integrates
 * its own velocity from gravity, steering and drag, and LateUpdate sets the Z tilt from the
 * current state. ResetOwlPosition parks it off-screen and either leaves it inactive or launches
 * it. A parked, inactive owl launches again when the frog is in water, not jumping, out of hearts
 * and the blimp is not chasing. OnOwlApproach fires on each launch and OnEscapedOwl on the first
 * abort of a run.
 */
using UnityEngine;

public class Owl : MySingleton<Owl> {
    public delegate void EscapedOwl();
    public static event EscapedOwl OnEscapedOwl;
	public static event EscapedOwl OnOwlApproach;

	Animator m_Animator;
	[HideInInspector] public Transform m_Transform;
    public Transform m_GrabSpot; //where the owl is gonna grab
    public CraneToadGrabber m_Grabber;
    /// <summary>
    /// Added to every child sprite's sorting order in Start so the owl draws above other sprites.
    /// </summary>
    int m_LayerBase = 2020;

    public bool m_Active = true;

    /// <summary>
    /// When set, an owl in catch mode gives up once the frog leaves the water.
    /// </summary>
    bool m_bCatchFromWater = true;
    Vector3 m_Velocity = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Sign of facing: positive means moving right.
    /// </summary>
    float m_Direction = -1.0f;

    bool m_CatchMode = false;
    bool m_Caught = false;
    bool m_AbortCatch = false;

    public AudioClip[] m_OwlSendClips;
    public AudioClip[] m_OwlWhoosh;
    public AudioClip m_OwlRetreatClip;
    public AudioClip m_OwlGrabClip;
    AudioSource m_OwlCrySource;
    bool m_bPlayedWhoosh;

    float m_RotationZ = 0.0f;
    float m_RotationZVel = 0.0f;

    void Start() {
        m_Transform = transform;
        m_Animator = GetComponent<Animator>();
        // Every animator layer gets full weight so all layers blend.
        for (int i = 0; i < m_Animator.layerCount; ++i) {
            m_Animator.SetLayerWeight(i, 1.0f);
        }
        foreach (Transform t in GetComponentsInChildren<Transform>()) {
            if (t.GetComponent<SpriteRenderer>() != null) {
                t.GetComponent<SpriteRenderer>().sortingOrder = m_LayerBase + t.GetComponent<SpriteRenderer>().sortingOrder;
            }
        }

        // Created before the reset below, which reads isPlaying on this source.
        m_OwlCrySource = gameObject.AddComponent<AudioSource>();
        m_OwlCrySource.volume = 1.0f;
        m_OwlCrySource.pitch = 1.0f;
        m_OwlCrySource.loop = false;

        // Parks the owl inactive; it launches only later from Update.
        ResetOwlPosition(false);

        // Unsubscribed in OnDisable.
        Frog.OnSceneReset += new Frog.SceneReset(Reset);
        Frog.OnWingFlap += new Frog.WingFlapped(AbortCatch);
        Frog.OnKickByCroc += new Frog.KickByCroc(AbortCatch);
    }

    void OnDisable() {
        Frog.OnSceneReset -= new Frog.SceneReset(Reset);
        Frog.OnWingFlap -= new Frog.WingFlapped(AbortCatch);
        Frog.OnKickByCroc -= new Frog.KickByCroc(AbortCatch);
    }

    void AbortCatch() { //owl has failed to catch the frog
        if (!m_Active) {
            return;
        }
        // Guarded by m_AbortCatch so the event and retreat clip fire once per run, and only when
        // the event has listeners.
        if (!m_AbortCatch && OnEscapedOwl != null) {
            OnEscapedOwl();
            MusicManager.instance.PlayGeneralClip(m_OwlRetreatClip);
        }
        m_AbortCatch = true;
        m_CatchMode = false;
        m_Caught = false;
        m_Animator.SetBool("Flap", false);
        m_Animator.SetBool("Catch", false);
        m_Animator.SetBool("Abort", true);

        // Stops the grabber taking or holding the frog until ResetOwlPosition enables it again.
        m_Grabber.m_bCanGrab = false;
        m_Grabber.m_bGrabbingToad = false;
        m_bPlayedWhoosh = false;
    }

    void Reset() {
        ResetOwlPosition(false);
    }

	// Update is called once per frame
	void Update () {
        //change direction
        if (m_Direction > 0.0f) {
            // A positive direction gives a negative x scale, mirroring the sprite.
            m_Transform.localScale = new Vector3(-Mathf.Abs(m_Transform.localScale.x), m_Transform.localScale.y, m_Transform.localScale.z);
        } else {
            m_Transform.localScale = new Vector3(Mathf.Abs(m_Transform.localScale.x), m_Transform.localScale.y, m_Transform.localScale.z);
        }

        if (m_Active) {
            Vector3 vToFrog = Frog.instance.m_Transform.position - m_GrabSpot.position;
            if (m_Caught) {
                vToFrog = new Vector3(0,0,0); //if you've caught it go back towards the same place infitely so that you can keep swinging
            }
            // Frog behind the owl relative to its direction means the chance is missed, unless it
            // is already carried.
            if (vToFrog.x * m_Direction < 0.0f && !m_Caught) {
                AbortCatch();
            }

            float fCamCenterY = FrogCamera.instance.m_Transform.position.y;
            // Adds orthographic size to the camera centre y, so this is the top screen edge.
            float fCamTop = fCamCenterY + FrogCamera.instance.m_Camera.orthographicSize;
            float fCamCenterX = FrogCamera.instance.m_Transform.position.x;
            float fCamLeft = fCamCenterX - FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
            float fCamRight = fCamCenterX + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;


            if (m_AbortCatch) { //owl has failed to catch the frog and is going away, remove it from the scene
                // Once 3 units past the top, left or right edge, the retreating owl is parked
                // inactive.
                if (m_Transform.position.y > fCamTop + 3.0f || m_Transform.position.x < fCamLeft - 3.0f || m_Transform.position.x > fCamRight + 3.0f) {
                    ResetOwlPosition(false);
                }
            } else if (!m_CatchMode) {
                // Whoosh plays once per run, when the owl comes within a unit of the left edge.
                if (m_Transform.position.x > fCamLeft - 1.0f && !m_bPlayedWhoosh) {
                    m_bPlayedWhoosh = true;
                    MusicManager.instance.PlayGeneralClip(m_OwlWhoosh);
                }
                // Enters catch mode at under 5 units; abort below needs over 6, so distance alone
                // cannot flip between them each frame.
                if (vToFrog.magnitude < 5.0f) { //owl is sufficiently close to the frog
                    m_Animator.SetBool("Catch", true);
                    m_CatchMode = true;
                }
            } else {
                if (!m_Caught) {
                    if (m_Grabber.m_bGrabbingToad) { //owl has caught the frog
                        m_Animator.SetBool("Flap", true);
                        m_Animator.SetBool("Catch", false);
                        m_Caught = true;
                        MusicManager.instance.PlayGeneralClip(m_OwlGrabClip);
                    } else {
                        if (vToFrog.magnitude > 6.0f || (m_bCatchFromWater && !Frog.instance.IsInWater())) {
                            AbortCatch(); //owl missed the catch
                        }
                    }
                }
            }
        } else {
            m_Animator.enabled = false; //no animations
            // Relaunch happens only when the frog is stranded: in water, not jumping, no hearts,
            // and the blimp not chasing.
            if (Frog.instance.IsInWater() && !Frog.instance.IsInJump() &&
                Frog.instance.GetNumHearts() == 0 && !Blimp.instance.IsAcivelyChasing()) {
                ResetOwlPosition();
            }
        }
	}

    void FixedUpdate() {
        if (m_Active) {
            float fOwlMass = 0.4f;
            float fGravAccel = 20f;
            float fAirResist = 50.0f;
            float fAirResistFlap = 0.1f; //multilier when flapping

            Vector3 toTarget;
            toTarget = Frog.instance.m_Transform.position - m_GrabSpot.position;
            // Approach steers straight at the frog with strength 20; a retreating owl heads up and
            // away instead.
            if (!m_CatchMode) {
                toTarget.Normalize();
                toTarget *= 20.0f;
                if (m_AbortCatch) {
                    if (m_Direction < 0.0f) {
                        toTarget = new Vector3(m_Direction, 0.6f, 0.0f).normalized * 20.0f;
                    } else { //if going to the right, go straight up instead
                        // A right-facing retreat steers up and back against its direction at
                        // strength 8.
                        toTarget = new Vector3(-m_Direction, 0.6f, 0.0f).normalized * 8.0f;
                    }
                }
                
            } else if (m_Caught) { //if caught, target is to the right at least for the first half the flap cycle
                // Fraction of the current flap cycle; the pull is largest at mid-cycle (10 at 0.5)
                // and halves at the ends (5 at 0 or 1), toward the facing side and upward.
                float flapAnimTime = m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1.0f;
                toTarget = new Vector3(m_Direction, 2.0f, 0.0f) * (1.0f - 1.0f * Mathf.Abs(0.5f - flapAnimTime))*10f;
                fAirResist = 25;
                fAirResistFlap = 2.5f;
            } else { //aggressively aim at the target, but preserve velocity direction if it would be going towards the target afterwards anyway
                float fMag = toTarget.magnitude;
                toTarget.Normalize();
                toTarget *= 20.0f;
                // Thrust drops 0.4 per degree of tilt past level, e.g. 20 degrees gives 12.
                if (m_RotationZ * m_Direction > 0) { //owl is past standard direction
                    toTarget.Normalize();
                    toTarget *= (20.0f - m_RotationZ * m_Direction * 0.4f); //decrease to balance out being in mid-air
                }
                
                if (fMag < 5) {
                    // Within 5 units thrust grows 10 percent per unit closer, e.g. 2 units gives
                    // x1.3.
                    toTarget *= 1 + (5 - fMag) * 0.1f;
                }
            }

            // Gravity is scaled down to 0.1 while not carrying and raised by 2.5 when carrying;
            // drag is 50 x 0.4 = 20 per second, so a 0.02 s step removes 40 percent of velocity.
            m_Velocity += fAirResistFlap * fOwlMass * fGravAccel * (Vector3)Physics2D.gravity * Time.fixedDeltaTime; //gravity
            m_Velocity += 2f * fOwlMass * fGravAccel * toTarget * Time.fixedDeltaTime; //input
            m_Velocity += -fAirResist * fOwlMass * m_Velocity * Time.fixedDeltaTime; //air resist

            Vector3 vPos = m_Transform.position;
            vPos += m_Velocity * Time.fixedDeltaTime;
            m_Transform.position = vPos;
        }
	}

    void LateUpdate() {
        Vector3 toFrog = Frog.instance.m_Transform.position - m_GrabSpot.position;
        Vector3 vAxis = new Vector3(m_Direction, 0.0f, 0.0f);
        if (m_Active) {
            if (m_AbortCatch) { //owl has failed to catch the frog and is going away
                // Signed angle between velocity and the facing axis; a right-facing owl mirrors x
                // first so the tilt matches its flipped sprite.
                float rotZ = -Vector2.Angle(m_Velocity, vAxis)*Mathf.Sign(Vector3.Cross(m_Velocity, vAxis).z);
                if (m_Direction > 0.0f) {
                    Vector3 flippedVel = m_Velocity;
                    flippedVel.x *= -1;
                    rotZ = -Vector2.Angle(flippedVel, vAxis) * Mathf.Sign(Vector3.Cross(flippedVel, vAxis).z);
                }
                m_RotationZ = Mathf.SmoothDampAngle(m_RotationZ, rotZ, ref m_RotationZVel, 0.5f);
            } else if (m_CatchMode) {
                if (m_Caught) {
                    float rotZ = -Vector2.Angle(m_Velocity, vAxis)*Mathf.Sign(Vector3.Cross(m_Velocity, vAxis).z);
                    m_RotationZ = Mathf.SmoothDampAngle(m_RotationZ, rotZ, ref m_RotationZVel, 0.5f);
                } else {
                    // Before a grab it leans to 45 degrees in the facing direction over about 0.2
                    // s.
                    m_RotationZ = Mathf.SmoothDampAngle(m_RotationZ, 45 * m_Direction, ref m_RotationZVel, 0.2f);
                }
                
            } else {
                // During approach it snaps to face the frog and zeroes the damping speed so later
                // smoothing starts from rest.
                float rotZ = -Vector2.Angle(toFrog, vAxis)*Mathf.Sign(Vector3.Cross(toFrog, vAxis).z);
                m_RotationZ = rotZ;
                m_RotationZVel = 0.0f;
            }
        } else {
            m_RotationZ = 0.0f;
            m_RotationZVel = 0.0f;
        }
        
        m_Transform.eulerAngles = new Vector3(0, 0, m_RotationZ);
    }

    void ResetOwlPosition(bool bGoCatchToad=true) {
        float fCamCenterX = FrogCamera.instance.m_Transform.position.x;
        float fCamLeft = fCamCenterX - FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
        // Six units left of the camera's left edge at height 3, facing right.
        Vector3 vResetPos = new Vector3(fCamLeft - 6, 3.0f, 0.0f);
        m_Transform.position = vResetPos;
        m_Velocity = new Vector3(0.0f, 0.0f, 0.0f);
        m_Direction = 1.0f;
        m_Active = bGoCatchToad;
        m_CatchMode = false;
        m_Caught = false;
        m_AbortCatch = false;

        m_Grabber.m_bCanGrab = true;
        m_Grabber.m_bGrabbingToad = false;

        m_Animator.enabled = true;
        m_Animator.SetBool("Flap", false);
        m_Animator.SetBool("Catch", false);
        m_Animator.SetBool("Abort", false);

        // A send cry plays only if the previous cry has ended, and only when launching.
        if (!m_OwlCrySource.isPlaying) {
            if(bGoCatchToad) {
                MusicManager.PlayRandomClip(m_OwlCrySource, m_OwlSendClips);
                m_bPlayedWhoosh = false;
            }
        }
        if (bGoCatchToad && OnOwlApproach != null) {
            OnOwlApproach();
        }
	}
}
