/*
 * Runs a crocodile hazard that waits off-screen, swims in from one camera edge, and calls the
 * frog's OnCrocTouch when its trigger meets the main frog. While parked, a random 3–10 s timer or
 * the frog entering water brings it in, unless GoAway is set. In the scene, Update either steers
 * toward a frog that is in the water and ahead of it, or bobs around a target depth with random
 * stiffness. It then applies drag, surface gravity and rush kicks, and moves the transform itself.
 * Frog.OnSceneReset parks it again and clears GoAway.
 */
using UnityEngine;

public class Crocodile : MySingleton<Crocodile> {
	private bool m_bInScene;
	private SpriteRenderer m_Renderer;
	private float m_EnterSceneTimer;

	const float m_WaterLevel = -4.0f;
	/// <summary>
	/// Centre of the bobbing motion, two units below the water line (-6).
	/// </summary>
	private float m_AverageSwimY = m_WaterLevel - 2.0f;
	private float m_SwimDirection = 1.0f;
	public Vector3 m_Velocity = new Vector3(0.0f, 0.0f, 0.0f);
	private float m_AccelY = 0.2f;
	private bool m_JustTouchedFrog;
	private bool m_GoAway;

	void Awake() {
		// Paired with the unsubscribe in OnDestroy so a destroyed crocodile is not called on
		// reset.
		Frog.OnSceneReset += new Frog.SceneReset(SceneReset);
		m_Renderer = GetComponent<SpriteRenderer>();
        // The default -1 makes RemoveFromScene pick a random 3–10 s entry delay.
        RemoveFromScene();
	}

	void OnDestroy() {
		Frog.OnSceneReset -= new Frog.SceneReset(SceneReset);
	}

	/// <summary>
	/// While set, a parked crocodile never re-enters, and one in the scene ignores the frog and
	/// swims at rush speeds.
	/// </summary>
	public void GoAway(bool bGoAway = true) {
		m_GoAway = bGoAway;
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject == Frog.GetMainFrog().gameObject) {
			Frog.GetMainFrog().OnCrocTouch();
			GetComponent<AudioSource>().Play();
			// Read by the next Update to force an extra forward kick.
			m_JustTouchedFrog = true;
		}
	}

	void Update() {
        if (!m_bInScene) {
            m_EnterSceneTimer -= Time.deltaTime;
            // The timer keeps running negative while GoAway blocks entry, so the crocodile enters
            // on the first frame after GoAway is cleared.
            if (m_EnterSceneTimer < 0.0f || Frog.GetMainFrog().IsInWater()) {
                if (!m_GoAway){
                    AddToScene();
                }
            }
        } else {
            bool bInWater = Frog.GetMainFrog().IsInWater();
            float fCamPosX = FrogCamera.instance.m_Transform.position.x;
            // Leading camera edge in swim direction, e.g. camera x 10, size 5, aspect 1.6,
            // direction +1 gives 18.
            float fCamEdge = fCamPosX + m_SwimDirection * FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
            // Multiplying both sides by the direction lets one test cover both ways; it fires once
            // the centre is more than half a sprite past the edge, but never while the frog is in
            // water.
            if (m_SwimDirection * transform.position.x > m_SwimDirection * fCamEdge + m_Renderer.bounds.extents.x && !bInWater) {
                RemoveFromScene(-1.0f);
            }
            // Only a rightward swimmer is dropped for falling behind: with centre 10 and edge 18
            // that happens below x = -2.
            if (m_SwimDirection > 0 && transform.position.x <  fCamPosX - (fCamEdge-fCamPosX) * 1.5f && !bInWater) {
                RemoveFromScene(-1.0f);
            }

			bool bApplyJitteryMotion = true;
			float fMinVelocity = 0.8f;
			float fMinRUshMove = 1.0f;
			float fMaxRushMove = 3.0f;
			// Forcing bInWater false skips chasing, so the rush settings give a plain fast exit.
			if (m_GoAway) {
				bInWater = false;
				fMinVelocity = 3.0f;
				fMinRUshMove = 3.5f;
				fMaxRushMove = 4.0f;
			}
            if (bInWater) {
				fMinVelocity = 3.0f;
				fMinRUshMove = 3.5f;
				fMaxRushMove = 4.0f;

                if (Mathf.Sign((Frog.GetMainFrog().m_Transform.position.x - transform.position.x) * m_SwimDirection) > 0) {
                    float fFrogXDiff = Mathf.Abs(Frog.GetMainFrog().m_Transform.position.x - transform.position.x);
					Vector3 vFrogDiff = Frog.GetMainFrog().m_Transform.position - transform.position;
					// Keeps the horizontal part at least 1 so the normalised heading cannot turn
					// near-vertical.
					if (fFrogXDiff < 1) {
						 //if they are close horizontally, go at them!
						vFrogDiff.x = Mathf.Sign(vFrogDiff.x);
					}
					vFrogDiff.Normalize();
					// Scaling to the current speed makes the steering change only direction; only
					// y is blended, at 2.5 per second.
					vFrogDiff *= m_Velocity.magnitude;
					m_Velocity.y += (vFrogDiff.y - m_Velocity.y) * 2.5f * Time.deltaTime;

                    float fFromSurface = m_WaterLevel - transform.position.y;
                    // Vertical speed is damped more near the surface: at 0.5 below it the rate is
                    // halved, and at 1 or deeper there is none.
                    m_Velocity.y += (0 - m_Velocity.y) * Time.deltaTime * (1.0f - Mathf.Clamp01(fFromSurface));

                    bApplyJitteryMotion = false;
                } else if (m_WaterLevel - transform.position.y > 3.0f) {
                    m_SwimDirection *= -1.0f;
                    m_Velocity *= -1.0f;
                    transform.eulerAngles *= -1.0f;
                    transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x) * m_SwimDirection, transform.localScale.y, 1.0f);
                } else {
                    // Otherwise vertical speed eases toward -2, so it sinks until deep enough to
                    // turn.
                    m_Velocity.y -= (m_Velocity.y + 2) * Time.deltaTime;
                }
            }

            if (bApplyJitteryMotion) {
                float fFromLevel = transform.position.y - m_AverageSwimY;
                // On opposite signs a new stiffness of 0.05–0.5 takes the offset's sign, so the
                // force below always pulls back toward m_AverageSwimY; e.g. offset +1 with 0.3
                // lowers y speed by 0.3 per second.
                if (Mathf.Sign(m_AccelY * fFromLevel) < 0) {
                    m_AccelY = Random.Range(0.05f, 0.5f) * Mathf.Sign(fFromLevel);
                }
                fFromLevel = Mathf.Abs(fFromLevel);
                m_Velocity += new Vector3(0.0f, -fFromLevel * m_AccelY, 0.0f) * Time.deltaTime;
                m_Velocity.y = Mathf.Clamp(m_Velocity.y, -2.0f, 2.0f);
            }

			// Drag removes half the velocity per second.
			m_Velocity -= m_Velocity * Time.deltaTime * 0.5f;
			float fWaterDepth = 1.0f;
			// Full gravity above the surface and a linear share in the top unit of water, e.g. y
			// -4.5 gets 4.9.
			if (transform.position.y > m_WaterLevel - fWaterDepth) {
				if (transform.position.y > m_WaterLevel) {
					m_Velocity.y -= 9.8f * Time.deltaTime;
				} else {
					m_Velocity.y -= (transform.position.y - (m_WaterLevel - fWaterDepth)) * (1.0f/fWaterDepth) * 9.8f * Time.deltaTime;
				}
			}

			if (Mathf.Abs(m_Velocity.x) < fMinVelocity || m_JustTouchedFrog) {
				m_JustTouchedFrog = false;
				m_Velocity += new Vector3(Random.Range(fMinRUshMove, fMaxRushMove) * m_SwimDirection, 0, 0);
			}

            // The cross product's z is -vy times direction, so the tilt is about 28.6 degrees per
            // unit of vertical speed toward the swim direction.
            Vector3 vAcross = Vector3.Cross(m_Velocity, new Vector3(m_SwimDirection, 0, 0));
            transform.eulerAngles = new Vector3(0, 0, -57.29578f * vAcross.z * 0.5f);

			transform.position += m_Velocity * Time.deltaTime;
		}
		
	}

	void AddToScene() {
        //place the crocodile off screen and have it swim in
        if (Random.value > 0.5f) {
            m_SwimDirection = 1.0f;
        } else {
            m_SwimDirection = -1.0f;
        }
        float fCamPosX = FrogCamera.instance.m_Transform.position.x;
        // Minus puts the start at the trailing edge, so it swims across the whole view.
        float fCamEdge = fCamPosX - m_SwimDirection * FrogCamera.instance.m_Camera.orthographicSize * FrogCamera.instance.m_Camera.aspect;
        transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x) * m_SwimDirection, transform.localScale.y, 1.0f);
        // Offset by half the sprite width so it starts fully off-screen, one unit below the
        // bobbing centre.
        transform.position = new Vector3(fCamEdge - m_SwimDirection * m_Renderer.bounds.extents.x, m_AverageSwimY - 1.0f, 0.0f);
        m_Velocity = new Vector3(m_SwimDirection * 2.0f, 0.0f, 0.0f);
        m_bInScene = true;
	}

	/// <summary>
	/// Parks far off at x -100; a negative timer means a random 3–10 s delay, otherwise the given
	/// delay.
	/// </summary>
	void RemoveFromScene(float EnterTimer = -1.0f) {
		transform.position = new Vector3(-100.0f, m_AverageSwimY, 0.0f);
		m_bInScene = false;
		if (EnterTimer < 0.0f) {
			m_EnterSceneTimer = Random.Range(3.0f, 10.0f);
		} else {
			m_EnterSceneTimer = EnterTimer;
		}
	}

	void SceneReset() {
		RemoveFromScene();
		GoAway(false);
	}
}
