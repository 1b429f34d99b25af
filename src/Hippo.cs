/*
 * Moves a hippo that tracks the frog's x below the water and acts on the animator to boost a frog
 * in the water. While the frog is in water, not on a platform and has hearts, it sets GoBoostFrog
 * and plays a move sound once per dip. During the GoGiveBoost state before the midpoint, it closes
 * in on the frog faster as the clip advances. After that it trails with SmoothDamp at depth, or
 * sinks to -12 with no hearts. The two public methods set the midpoint flag and call the frog's
 * OnCrocTouch.
 */
using UnityEngine;

public class Hippo : MonoBehaviour {
	Frog m_Frog;

	Animator m_Animator;
	bool m_bPastMidPoint = false;
	Transform m_Transform;
	Vector3 m_HippoVelocity;
	Vector3 m_HippoStartPosition;
	int m_GoGiveBoostHash;
	int m_GoBoostToadHash;

	bool m_bPlayedMoveSound;

	void Start () {
		m_Frog = Frog.instance;
		m_Animator = GetComponent<Animator>();

		m_Transform = transform;
		m_HippoStartPosition = m_Transform.position;

		// Hashes are cached once so each frame compares integers.
		m_GoGiveBoostHash = Animator.StringToHash("GoGiveBoost");
		m_GoBoostToadHash = Animator.StringToHash("GoBoostFrog");
	}
	

	void Update () {
		if (!m_Frog.InStartScreen()) {
			Vector3 vMoveTo = m_Transform.position;
			vMoveTo.x = m_Frog.m_Transform.position.x;

			AnimatorStateInfo animStateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
			if (animStateInfo.shortNameHash == m_GoGiveBoostHash && !m_bPastMidPoint) {
				vMoveTo.x = m_Frog.m_Transform.position.x;
				vMoveTo.y = -4;
				// Smooth time is 0.5 minus clip progress, clamped to 0.1–0.5: 0.5 s at start, 0.2
				// s at 0.3, 0.1 s past 0.4.
				m_Transform.position = Vector3.SmoothDamp(m_Transform.position,
				                                          vMoveTo,
				                                          ref m_HippoVelocity,
				                                          Mathf.Clamp(0.5f - animStateInfo.normalizedTime, 0.1f, 0.5f));
			} else {
				if (m_Frog.GetNumHearts() > 0) {
					// Dips 0.02 lower per unit of rightward speed, e.g. speed 10 gives -4.2.
					vMoveTo.y = -4 - Mathf.Max(0, m_HippoVelocity.x) * 0.02f;
				} else {
					vMoveTo.y = -12;
				}
				m_Transform.position = Vector3.SmoothDamp(m_Transform.position,
			                                          vMoveTo,
			                                          ref m_HippoVelocity,
			                                          1.0f,
			                                          10.0f + Mathf.Max(Frog.instance.m_Transform.position.x - m_Transform.position.x - 10.0f,0.0f));
			}


		} else {
			m_Transform.position = m_HippoStartPosition;
			m_HippoVelocity = new Vector3(0.0f,0.0f,0.0f);
			m_bPlayedMoveSound = false;
		}
		if (m_Frog.IsInWater() && m_Frog.m_CollidingPlatform == null) { //if the toad is in the water, come and boost it
			if (m_Frog.GetNumHearts() > 0) {
				if (!m_bPlayedMoveSound) {
					MusicManager.instance.PlayGeneralClip(ToadSounds.instance.HippoMove);
					m_bPlayedMoveSound = true;
				}
				m_Animator.SetBool(m_GoBoostToadHash, true);
				// Cleared on every such frame so the next GoGiveBoost pass chases the frog again.
				m_bPastMidPoint = false;
			}
		} else {
			m_Animator.SetBool(m_GoBoostToadHash, false);
			m_bPlayedMoveSound = false;
		}
		
	}

	public void TimeToEatTheFrog() {
		m_bPastMidPoint = true;
		m_Frog.OnCrocTouch();
	}

	public void TimeToBoostTheFrog() {
		m_bPastMidPoint = true;
		// Zeroing the SmoothDamp velocity keeps the follow branch from carrying the chase speed.
		m_HippoVelocity = new Vector3(0.0f, 0.0f, 0.0f);
		m_Frog.OnCrocTouch();
	}
}
