/*
 * Animates a turtle that is either a swimming platform, when it has a Platform component, or a
 * free swimmer. Init runs on the first Update after spawn or despawn, setting the depth offset,
 * and for a platform lowering its spring anchor. A platform turtle sleeps until the frog lands on
 * it, then every 3 s starts a stroke, fires OnTurtleWalk and plays a swim clip. FixedUpdate pushes
 * it left, re-anchors the spring after each stroke and from the third stroke sinks the anchor to
 * dive. A free turtle wakes at once and swims right once the camera's right edge is 12 units ahead
 * of it.
 */
using UnityEngine;

public class Turtle : MonoBehaviour {
    public delegate void TurtleWalk();
    public static event TurtleWalk OnTurtleWalk;

    int m_NumSwims;
    /// <summary>
    /// m_fTimeInSwim below zero means no stroke is under way; m_NumSwims counts strokes started.
    /// </summary>
    bool m_bSleeping = true;
    Rigidbody2D m_Rigidbody2D;
    float m_fTimeToSwim = 3.0f;
    float m_fTimeInSwim = -1.0f;
    Platform m_Platform;
    Animator m_Animator;
    bool m_bNeedsInit = true;
    Vector3 m_StartPos;

    public AudioClip m_WakeUpClip;
    public AudioClip[] m_SwimClips;
    public AudioClip m_DiveClip;
    bool m_bPlayedDiveSound;

    void Awake() {
        m_Platform = GetComponent<Platform>();
        m_Animator = GetComponent<Animator>();
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Restarts the sleep pose and all stroke state, and flags Init to run again on the next
    /// Update.
    /// </summary>
    void OnSpawn() {
        m_Animator.SetBool("WakeUp", false);
        m_Animator.Play("IdleSleep",0,0.0f);

        m_bNeedsInit = true;

        m_bSleeping = true;
        m_fTimeToSwim = 3.0f;
        m_fTimeInSwim = -1.0f;
        m_NumSwims = 0;
        m_bPlayedDiveSound = false;
    }

    void OnDespawn() {
        m_bNeedsInit = true;

        m_bSleeping = true;
        m_fTimeToSwim = 3.0f;
        m_fTimeInSwim = -1.0f;
        m_NumSwims = 0;
        m_bPlayedDiveSound = false;
    }

    void Init() {
        m_StartPos = transform.position;
        SpringJoint2D anchorSpring = null;
        if (m_Platform != null) { //should be attached to end platform
            m_Platform.Init();
            anchorSpring = m_Platform.GetAnchorSpring();
            // Each Init lowers the anchor by 0.2, sitting the platform lower in the water.
            Vector2 connectedAnchor = anchorSpring.connectedAnchor;
            connectedAnchor.y -= 0.2f;
            anchorSpring.connectedAnchor = connectedAnchor;
            // Set on the shared material, so all renderers using it get the value: 4.0 with a
            // platform, 4.5 without.
            GetComponent<SpriteRenderer>().sharedMaterial.SetFloat("_DepthOffset", 4.0f);
        } else {
            GetComponent<SpriteRenderer>().sharedMaterial.SetFloat("_DepthOffset", 4.5f);
        }
        m_bNeedsInit = false;
    }

    void Update () {
        if(m_bNeedsInit) {
            Init();
        }
        if (m_Platform == null) {
            if(m_bSleeping) {
                m_bSleeping = false;
                m_Animator.SetBool("WakeUp", true);
                MusicManager.instance.PlayGeneralClip(m_WakeUpClip, 1.0f, null, 0.8f);
            } else {
                float fCamEdgeX = FrogCamera.instance.m_Camera.transform.position.x + FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
                // A free stroke starts only when the camera edge is over 12 units ahead, the
                // current clip has finished, and no stroke has run or the last began at least 3 s
                // ago.
                if (transform.position.x < fCamEdgeX - 12.0f) {
                    if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f - Mathf.Epsilon) {
                        if (m_fTimeInSwim >= 3.0f || m_fTimeInSwim < 0) {
                            m_NumSwims++;
                            m_Animator.SetTrigger("Swim");
                            m_fTimeToSwim += 3.0f;
                            m_fTimeInSwim = 0.0f;
                        }
                    }
                }
            }

        } else {
            if (m_bSleeping) {
                if (Frog.instance.m_CollidingPlatform == m_Platform.transform) {
                    m_bSleeping = false;
                    m_Animator.SetBool("WakeUp", true);
                    MusicManager.instance.PlayGeneralClip(m_WakeUpClip, 1.0f, null, 0.8f);
                }
            } else {
                m_fTimeToSwim -= Time.deltaTime;
                // Adding 3 rather than resetting keeps the cadence even when a frame overshoots
                // zero.
                if (m_fTimeToSwim <= 0) {
                    if (OnTurtleWalk != null) {
                        OnTurtleWalk();
                    }
                    m_NumSwims++;
                    m_Animator.SetTrigger("Swim");
                    MusicManager.instance.PlayGeneralClip(MusicManager.PickRandomFromArray(m_SwimClips));
                    m_fTimeToSwim += 3.0f;
                    m_fTimeInSwim = 0.0f;
                }
            }
        }
	}

    void FixedUpdate() {
        if (m_Platform==null) {
            if(m_fTimeInSwim >= 0) {
                // Free stroke: still for 0.2 s, then speed eases up to 3 by 0.45 s while rising
                // 0.1; e.g. at 0.325 s speed is 1.5.
                if (m_fTimeInSwim <= 0.6f) {
                    if (m_fTimeInSwim > 0.2f) {
                        float fLerpTime = Mathf.Clamp01((m_fTimeInSwim - 0.2f) * 4.0f);
                        transform.Translate(new Vector3(1.0f, 0.0f, 0.0f) * Time.fixedDeltaTime * Mathf.SmoothStep(0.0f, 3.0f, fLerpTime));
                        Vector3 pos = transform.position;
                        pos.y = m_StartPos.y + Mathf.SmoothStep(0.0f, 0.1f, fLerpTime);
                        transform.position = pos;
                    }
                    
                } else {
                    // After 0.6 s speed eases from 3 back to 0 and the height back to the start
                    // over 2 s.
                    float fTimeOffset = 0.6f;
                    float fLerpTime = Mathf.Clamp01((m_fTimeInSwim - fTimeOffset) * 0.5f);
                    transform.Translate(new Vector3(1.0f, 0.0f, 0.0f) * Time.fixedDeltaTime * Mathf.SmoothStep(3.0f, 0.0f, fLerpTime));
                    Vector3 pos = transform.position;
                    pos.y = m_StartPos.y + Mathf.SmoothStep(0.1f, 0.0f, fLerpTime);
                    transform.position = pos;
                }

                m_fTimeInSwim += Time.fixedDeltaTime;
            }
             return;
        }

        if (m_fTimeInSwim >= 0) {
            if (m_fTimeInSwim > 0.35f) {
                // After 0.35 s a constant leftward force of 150 is applied every physics step.
                m_Rigidbody2D.AddForce(new Vector2(-150.0f, 0.0f));
            }
            const float fTimePerSwim = 1.2f;
            const float fDivePart = 0.8f;
            const float fDiveSpeed = 0.5f;
            const float fDiveLength = 0.01f;
            m_fTimeInSwim += Time.fixedDeltaTime;

            SpringJoint2D spring = m_Platform.GetAnchorSpring();
            Vector2 connectedAnchor = spring.connectedAnchor;
            // From the third stroke on, the anchor keeps sinking every step to dive the platform.
            if (m_fTimeInSwim > fDivePart && m_NumSwims >= 3) {
                if (!m_bPlayedDiveSound){
                    MusicManager.instance.PlayGeneralClip(m_DiveClip);
                    m_bPlayedDiveSound = true;
                }

                // Sink per step is min(0.5, t - 0.7) x 0.01, e.g. 0.002 at 0.9 s, capped at 0.005
                // from 1.2 s.
                connectedAnchor.y -= Mathf.Min(fDiveSpeed, m_fTimeInSwim - 0.7f) * fDiveLength;
                spring.connectedAnchor = connectedAnchor;

            }
            // After 1.2 s the anchor's x moves under the turtle; the first two strokes end here,
            // but from the third the timer keeps running, so the dive and push go on.
            if (m_fTimeInSwim > fTimePerSwim) {
                connectedAnchor.x = transform.position.x;
                spring.connectedAnchor = connectedAnchor;
                if (m_NumSwims < 3) {
                    m_fTimeInSwim = -1.0f;
                }
            }

        }
            
    }



}
