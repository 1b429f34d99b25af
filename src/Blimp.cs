/*
 * Runs a chasing blimp built from a chain of physics links. The top link is steered toward the
 * frog and the bottom link carries a crane grabber. Update schedules each appearance from the
 * frog's game progress, draws a smooth wire through the links and decides when the frog has
 * escaped. FixedUpdate moves the top link, keeps joint lengths in step and limits stretching. A
 * chase begins through the ChaseStartSequence coroutine, which plays warning sounds and then calls
 * StartChase. After a chase ends the blimp flies up and parks itself off screen, and a scene reset
 * from Frog cancels any pending sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blimp : MySingleton<Blimp> {

    public delegate void BlimpStart();
    public delegate void EscapedBlimp();

    /// <summary>
    /// Raised by StartChase both when the blimp is spawned and when an already active blimp just
    /// resumes chasing.
    /// </summary>
    public static event BlimpStart OnBlimpStart;
    /// <summary>
    /// Raised when an escape condition first holds during a chase; EndChase clears m_ChasingToad in
    /// the same frame, so it is not raised again each frame.
    /// </summary>
    public static event EscapedBlimp OnEscapeBlimp;

    /// <summary>
    /// True while the chain is shown and simulated; GoActive and GoInactive set it, and StartChase
    /// sets it before spawning.
    /// </summary>
    public bool m_Active = true;
    public bool m_ChasingToad = true;
	/// <summary>
	/// Velocity of the top link, integrated in FixedUpdate; MoveToLocation also gives it to the
	/// lower links when bZeroVel is false.
	/// </summary>
	private Vector2 m_Velocity = new Vector2( 0, 0 );

    public float m_DefaultLinkLength = 1.0f;
    /// <summary>
    /// Current spacing between links; MoveToLocation stacks the children by it and FixedUpdate
    /// copies it into every joint.
    /// </summary>
    private float m_LinkLength = 1.0f;

    /// <summary>
    /// Gap before each appearance and length of each appearance, both in the units of
    /// Frog.m_fGameProgress.
    /// </summary>
    public float m_AppearEveryMeters = 25.0f;
    public float m_AppearForMeters = 10.0f;

    bool m_bToadStillJumping = false;
    /// <summary>
    /// Index of the current or most recent appearance; it raises the top speed in FixedUpdate and
    /// offsets the schedule in Update.
    /// </summary>
    int m_CurAppearance = 0; // for scaling app duration

    SpriteRenderer m_BodySprite;
    AudioSource m_EngineSound;
    public AudioClip m_HornClip;

    /// <summary>
    /// Filled from the parent's children; index 0 is the steered top link and the last index is the
    /// link whose BoxCollider2D FixedUpdate toggles.
    /// </summary>
    Rigidbody2D[] m_arrLinks;
    DistanceJoint2D[] m_arrDistJoints;
    SpringJoint2D[] m_arrSpringJoints;
    HingeJoint2D[] m_arrHingeJoints;

    int m_nCrateLinePoints;
    LineRenderer m_CraneLineRender;
    /// <summary>
    /// Per-axis curves through the link positions, keyed at i/(n-1) so the chain spans t from 0 to
    /// 1.
    /// </summary>
    AnimationCurve m_WireXCurve;
    AnimationCurve m_WireYCurve;
    Keyframe[] m_WireXKeys;
    Keyframe[] m_WireYKeys;

    /// <summary>
    /// True from the horn until chasing stops; it blocks a second start sequence and tells
    /// OnSceneReset to stop the coroutine.
    /// </summary>
    bool m_bChaseStartSequenceInProgress = false;

    public CraneToadGrabber m_ToadGrabber;
    
    // Use this for initialization
    void Start () {
        m_BodySprite = GetComponent<SpriteRenderer>();
        m_EngineSound = GetComponent<AudioSource>();
        // The wire curves divide by the link count minus one, so the chain needs at least two
        // links.
        m_arrLinks = transform.parent.GetComponentsInChildren<Rigidbody2D>();
        m_arrDistJoints = transform.parent.GetComponentsInChildren<DistanceJoint2D>();
        m_arrSpringJoints = transform.parent.GetComponentsInChildren<SpringJoint2D>();
        m_arrHingeJoints = transform.parent.GetComponentsInChildren<HingeJoint2D>();

        // The wire is drawn with 100 sampled points whatever the link count.
        m_nCrateLinePoints = 100;
        m_CraneLineRender = GetComponent<LineRenderer>();
        m_CraneLineRender.SetVertexCount( m_nCrateLinePoints );
        m_WireXCurve = new AnimationCurve();
        m_WireYCurve = new AnimationCurve();
        for (int i = 0; i < m_arrLinks.Length; i++) {
            m_WireXCurve.AddKey((float)i / (m_arrLinks.Length - 1), 0);
            m_WireYCurve.AddKey((float)i / (m_arrLinks.Length - 1), 0);
        }
        // These arrays are overwritten in place each frame, so their length must stay equal to the
        // link count.
        m_WireXKeys = m_WireXCurve.keys;
        m_WireYKeys = m_WireYCurve.keys;
        m_CraneLineRender.sortingLayerName = "Elements";
        m_CraneLineRender.sortingOrder = 2050;

        m_LinkLength = m_DefaultLinkLength;

        Frog.OnSceneReset += OnSceneReset;
        // Runs a reset at once so the blimp starts parked and inactive.
        OnSceneReset();
    }
    void OnSceneReset() {
        if (m_bChaseStartSequenceInProgress == true)
        {
            // Stopping the coroutine keeps a pending horn or StartChase call from firing after the
            // reset.
            StopAllCoroutines();
        }
        m_bChaseStartSequenceInProgress = false;
        GoInactive();
        m_CurAppearance = 0;
    }
	/// <summary>
	/// Places child i at vNewPos shifted down by i link lengths, so the chain hangs straight; for
	/// example link length 1 and y 10 gives y 10, 9, 8 and so on. The top child always gets zero
	/// velocity.
	/// </summary>
	void MoveToLocation( Vector3 vNewPos , bool bZeroVel = true) {
        
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            Vector3 linkPos = vNewPos;
            linkPos.y -= m_LinkLength*i;
            Transform child = transform.parent.GetChild(i);
            child.position = linkPos;
            child.GetComponent<Rigidbody2D>().position = new Vector2(linkPos.x, linkPos.y);
            if (bZeroVel || i == 0)
            {
                child.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            }
            else {
                child.GetComponent<Rigidbody2D>().velocity = m_Velocity;
            }
        }
    }
    public bool IsAcivelyChasing()
    {
        return m_Active && m_ChasingToad;
    }
    public bool IsAboutToChase() {
        return m_bChaseStartSequenceInProgress;
    }
    /// <summary>
    /// If already active, this only resumes chasing. Otherwise it spawns the chain just outside the
    /// camera's top-left corner and marks the toad as still jumping, so Update keeps it pinned
    /// there until the frog lands.
    /// </summary>
    public void StartChase()
    {
        if (m_Active)
        {
            m_ChasingToad = true;
        }
        else {
            m_Active = true;
            m_ChasingToad = true;
            m_Velocity = new Vector2(0, 0);
            float fFrogCamX = FrogCamera.instance.m_Transform.position.x;
            // The camera's left edge; the blimp spawns 2 units beyond it and 1 unit above the top
            // edge.
            float fFrogCamXLeft = fFrogCamX - FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
            float fFrogCamY = FrogCamera.instance.m_Transform.position.y;
            float fFrogCamYTop = fFrogCamY + FrogCamera.instance.m_Camera.orthographicSize;
            MoveToLocation(new Vector3(fFrogCamXLeft - 2, fFrogCamYTop + 1, 0), false);

            GoActive();

            m_bToadStillJumping = true;
        }
        if (OnBlimpStart != null) {
            OnBlimpStart();
        }
    }
    public void EndChase()
    {
        m_ChasingToad = false;
    }
	/// <summary>
	/// Volume starts at zero; Update sets it in the same frame from where the body sits relative to
	/// the camera.
	/// </summary>
	void GoActive() {
        m_CraneLineRender.enabled = true;
		for (int i = 0; i < m_arrLinks.Length; i++) {
			m_arrLinks[i].WakeUp();
		}
        m_Active = true;
        m_EngineSound.volume = 0;
        if (!m_EngineSound.isPlaying) m_EngineSound.Play();
	}
    void GoInactive() {
        // Parks the chain at a fixed off-screen spot with zero velocity before the bodies are put
        // to sleep.
        MoveToLocation(new Vector3(-20, 10, 0));
        m_CraneLineRender.enabled = false;
        for (int i = 0; i < m_arrLinks.Length; i++) {
            m_arrLinks[i].Sleep();
        }
        m_Active = false;
        m_EngineSound.Stop();
    }
	// Update is called once per frame
	void Update () {

        // In a cave the blimp is forced inactive every frame without raising OnEscapeBlimp.
        if (Frog.instance.m_InCave)
        {
            EndChase();
            GoInactive();
        }

        // With gap 25 and length 10: once progress passes 25, iAppearance = floor(progress/35)+1 =
        // 1. During that appearance fProgressInAppearance is progress minus 25, so escape comes
        // past 35. The next start is past 2*25+10 = 60, where iAppearance becomes 2 and escape
        // comes past 70.
        int iAppearance = Mathf.FloorToInt(Frog.instance.m_fGameProgress / (m_AppearEveryMeters+ m_AppearForMeters)) + 1;
        float fProgressInAppearance = Frog.instance.m_fGameProgress - m_CurAppearance*m_AppearEveryMeters - Mathf.Max(0, m_CurAppearance - 1)* m_AppearForMeters;
        float fMetersUntilNextBlimp = (m_CurAppearance + 1) * m_AppearEveryMeters + m_CurAppearance * m_AppearForMeters;

        if (m_Active) {
            
            if( m_bToadStillJumping ) {
                // stay close to camera until the toad stops jumping
                float fFrogCamX = FrogCamera.instance.m_Transform.position.x;
                float fFrogCamXLeft = fFrogCamX - FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
                float fFrogCamY = FrogCamera.instance.m_Transform.position.y;
                float fFrogCamYTop = fFrogCamY + FrogCamera.instance.m_Camera.orthographicSize;
                MoveToLocation(new Vector3(fFrogCamXLeft -2.25f, fFrogCamYTop +1, 0), false);
                GoActive();

                if (!Frog.instance.IsInJump())
                {
                    m_bToadStillJumping = false;
                }
            }

            for (int i = 0; i < m_arrLinks.Length; i++)
            {
                m_WireXKeys[i] = new Keyframe((float)i / (m_arrLinks.Length - 1), m_arrLinks[i].transform.position.x, 0, 0);
                m_WireYKeys[i] = new Keyframe((float)i / (m_arrLinks.Length - 1), m_arrLinks[i].transform.position.y, 0, 0);
            }
            m_WireXCurve.keys = m_WireXKeys;
            m_WireYCurve.keys = m_WireYKeys;
            for( int i = 0; i < m_arrLinks.Length; i++ ) {
                m_WireXCurve.SmoothTangents(i, 0);
                m_WireYCurve.SmoothTangents(i, 0);
            }
            for (int i = 0; i < m_nCrateLinePoints; i++)
            {
                float f = (float)i / (m_nCrateLinePoints - 1);
                m_CraneLineRender.SetPosition(i, new Vector3( m_WireXCurve.Evaluate(f), m_WireYCurve.Evaluate(f),0));
            }
            
            // Escape conditions
            if( fProgressInAppearance > m_AppearForMeters || 
                Frog.instance.m_InUnderWater ||
                Frog.instance.m_InCave ||
                Frog.instance.m_GoldenWings ) {
                // Escaped!
                if( OnEscapeBlimp != null && m_ChasingToad ) {
                    OnEscapeBlimp();
                }
                // Ending only clears m_ChasingToad, so the blimp stays active while FixedUpdate
                // flies it away.
                EndChase();
            } else {
                // If the conditions clear before the blimp has left, chasing resumes.
                m_ChasingToad = true;
            }

            if (m_EngineSound != null)
            {
                float fMaxVolume = 1.0f;

                float fFrogCamY = FrogCamera.instance.m_Transform.position.y;
                float fFrogCamYTop = fFrogCamY + FrogCamera.instance.m_Camera.orthographicSize;
                float fFrogCamX = FrogCamera.instance.m_Transform.position.x;
                float fFrogCamXLeft = fFrogCamX - FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;

                // Each factor ramps from 0 to 1 over 4 units. The first measures how far the
                // body's right edge is inside the camera's left edge, the second how far its
                // bottom is below the top edge. For example 2 units inside and 6 below gives 0.5 *
                // 1 = 0.5.
                fMaxVolume *= Mathf.Clamp01(( m_BodySprite.bounds.max.x - fFrogCamXLeft )*0.25f);
                fMaxVolume *= Mathf.Clamp01((fFrogCamYTop - m_BodySprite.bounds.min.y) * 0.25f);

                m_EngineSound.volume = fMaxVolume;
            }

        } else if (Frog.instance.m_fGameProgress > fMetersUntilNextBlimp &&
                    !Frog.instance.IsDead() &&
                    !Frog.instance.m_InUnderWater &&
                    !Frog.instance.m_InCave &&
                    !Frog.instance.m_GoldenWings &&
                    !m_bChaseStartSequenceInProgress ) {
            // The appearance index is fixed before the sequence's delay, so the escape distance
            // and top speed use it from the start.
            m_CurAppearance = iAppearance;
            StartCoroutine(ChaseStartSequence());
        }
    }

    /// <summary>
    /// Plays the horn, waits 1.25 s, plays the princess clip and waits 2 s before calling
    /// StartChase. While chasing it repeats the clip every 10 to 30 s, skipping it if the frog is
    /// dead, and it clears the flag once chasing stops.
    /// </summary>
    IEnumerator ChaseStartSequence() {

        m_bChaseStartSequenceInProgress = true;
        // BOOM - NO MUSIC - HORN
        MusicManager.instance.PlayGeneralClip(m_HornClip);
        yield return new WaitForSeconds(1.25f);

        // CHEEP! CHEEP! CRANE SOUNDS
        MusicManager.instance.PlayGeneralClip(ToadSounds.instance.Princess_Blimp);
        yield return new WaitForSeconds(2.00f);
        StartChase();
        // Yells during chase:
        while (IsAcivelyChasing()) {
            float fTimeToNextYell = 10.0f + Random.Range(0.0f, 20.0f);
            while (fTimeToNextYell > 0.0f && IsAcivelyChasing())
            {
                fTimeToNextYell -= Time.deltaTime;
                yield return null;
            }
            if (IsAcivelyChasing() && !Frog.instance.IsDead())
            {
                MusicManager.instance.PlayGeneralClip(ToadSounds.instance.Princess_Blimp);
            }
        }
        
        m_bChaseStartSequenceInProgress = false;
    }

    void FixedUpdate() {
        if (!m_Active) {
            return;
        }
        
        float fLinkLengthRatio = m_DefaultLinkLength;

        Vector2 vTarget;
        // The top link aims 8 default link lengths plus 1.3 above the average of the frog's height
        // and its last platform's height. In water it uses the frog's own height plus 1 instead.
        vTarget.y = Frog.instance.m_Transform.position.y * 0.5f + Frog.instance.m_LastPlatformPosition.y * 0.5f  - m_arrLinks[0].position.y + 8f * fLinkLengthRatio + 1.3f;
        if (Frog.instance.IsInWater()) {
            vTarget.y = Frog.instance.m_Transform.position.y - m_arrLinks[0].position.y + 8f * fLinkLengthRatio + 1f;
        }
        vTarget.x = Frog.instance.m_Transform.position.x - m_arrLinks[0].position.x;
        // Offset from the grabber to the frog, corrected by half a step of the last link's
        // velocity and a quarter step of gravity; the target moves a quarter of the way toward it.
        Vector2 vBacktrack = (Vector2)Frog.instance.m_Transform.position - (Vector2)m_ToadGrabber.transform.position;
        vBacktrack -= 0.5f*m_arrLinks[m_arrLinks.Length-1].velocity * Time.fixedDeltaTime + 0.25f * Physics2D.gravity * Time.fixedDeltaTime * Time.fixedDeltaTime;
        vTarget += (vBacktrack - vTarget) * 0.25f;

        // Magnitudes over 20 are capped at 20, and smaller ones become 20*sqrt(m/20), so small
        // offsets still pull firmly; magnitude 5 becomes 10. A zero offset stays zero.
        if (vTarget.magnitude > 20f)
        {
            vTarget = vTarget.normalized * 20f;
        }
        else {
            vTarget = vTarget.normalized * Mathf.Sqrt((vTarget.magnitude/20f))*20f;
        }

        float fDamping = 0.4f;

        // When not chasing or the frog is dead, the blimp drifts up and right with weak damping.
        // It goes inactive once the last link is more than 4 units and the top link more than 10
        // units above the camera's top edge.
        if( Frog.instance.IsDead() || !m_ChasingToad ) {
            fDamping = 0.01f;
            vTarget = new Vector2(1, 1) * 5;

            float fFrogCamY = FrogCamera.instance.m_Transform.position.y;
            float fFrogCamYTop = fFrogCamY + FrogCamera.instance.m_Camera.orthographicSize;
            if (m_arrLinks[m_arrLinks.Length - 1].position.y > fFrogCamYTop + 4)
            {
                if (m_arrLinks[0].position.y > fFrogCamYTop + 10 )
                {
                    GoInactive();
                }
            }
        }

		float fViscosity = -50f;

        // Top speed grows by 1 per appearance plus 0.5 per unit of horizontal offset beyond 8,
        // capped at 20; appearance 2 and vTarget.x 12 gives 5+2+2 = 9.
        float fMaxSpeed = 5.0f + m_CurAppearance * 1.0f;
        fMaxSpeed += Mathf.Max(vTarget.x - 8, 0)*.5f;
        fMaxSpeed = Mathf.Min( 20f, fMaxSpeed);
        if (Frog.instance.IsInWater() || Frog.instance.IsDead())
        {
            m_arrLinks[m_arrLinks.Length - 1].GetComponent<BoxCollider2D>().enabled = false;
            fMaxSpeed = 20;
            fViscosity = -50f;
        }
        else {
            m_arrLinks[m_arrLinks.Length - 1].GetComponent<BoxCollider2D>().enabled = true;
        }

		// Damping 0.4 gives drag of 20*v per second, so speed settles where 0.8*maxSpeed*vTarget
		// equals 20*v; maxSpeed 10 and vTarget 20 gives 8. Only the top link is moved directly.
		m_Velocity += 2f * fDamping * fMaxSpeed * vTarget * Time.fixedDeltaTime;
		m_Velocity += fViscosity * fDamping * m_Velocity * Time.fixedDeltaTime;
		m_arrLinks[0].position += m_Velocity * Time.fixedDeltaTime;

        float fTargetLinkLength = m_DefaultLinkLength;
        m_LinkLength += Mathf.Sign(fTargetLinkLength - m_LinkLength) * Time.deltaTime * 0.1f;
        for (int i = 0; i < m_arrDistJoints.Length; i++)
        {
            m_arrDistJoints[i].distance = m_LinkLength;
        }
        for ( int i = 0; i < m_arrHingeJoints.Length; i++) {
            m_arrHingeJoints[i].anchor = new Vector2(0, m_LinkLength );
        }
        // Spring joints are told apart by which anchor is nonzero. A nonzero own anchor gets +link
        // length, a nonzero connected anchor gets -link length, and a joint with neither gets a
        // rest distance of two links.
        for (int i = 0; i < m_arrSpringJoints.Length; i++)
        {
            if (m_arrSpringJoints[i].anchor.y != 0) {
                m_arrSpringJoints[i].anchor = new Vector2(0, m_LinkLength);
            }
            else if (m_arrSpringJoints[i].connectedAnchor.y != 0) {
                m_arrSpringJoints[i].connectedAnchor = new Vector2(0, -m_LinkLength);
            }
            else {
                m_arrSpringJoints[i].distance = 2*m_LinkLength;
            }
        }
        
        // Works from top to bottom so each check uses the already-corrected link above. A link
        // farther than 1.2 link lengths from its predecessor is pulled back along the same
        // direction, so a gap of 1.5 with link length 1 becomes 1.2.
        for (int i = 1; i < m_arrLinks.Length; i++)
        {
            float fMaxLength = 1.2f * m_LinkLength;
            if ((m_arrLinks[i].position - m_arrLinks[i - 1].position).magnitude > fMaxLength )
            {	
                m_arrLinks[i].position = m_arrLinks[i - 1].position + (m_arrLinks[i].position - m_arrLinks[i - 1].position).normalized * fMaxLength;
            }
        }

        // calculate target rotation based on velocity:
        float fCurrentAngle = transform.localEulerAngles.z;
        // Tilts 3 degrees against each unit of horizontal speed, eased over about 0.5 s.
        float fTargetAngle = -m_Velocity.x * 3f;
        var newAngle = Mathf.SmoothDampAngle(fCurrentAngle, fTargetAngle, ref m_AngleVelocity, 0.5f);
        transform.localEulerAngles = new Vector3(0, 0, newAngle);
    }

    /// <summary>
    /// Angular speed carried between calls by SmoothDampAngle.
    /// </summary>
    float m_AngleVelocity = 0;
}
