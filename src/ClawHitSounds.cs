/*
 * Plays a random hit clip when this object starts touching a PolygonCollider2D, using an
 * AudioSource it creates in Start; new hits are ignored while the last clip still plays.
 */
using UnityEngine;

public class ClawHitSounds : MonoBehaviour {

    // References
    public AudioClip[] m_ClawHitSomethingClip;
    private AudioSource m_ClawHitSource;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (m_ClawHitSource.isPlaying) return;

        if (col.collider.GetType() == typeof(PolygonCollider2D))
        {
            MusicManager.PlayRandomClip(m_ClawHitSource, m_ClawHitSomethingClip, null, 1.0f);
         }
    }

	// Use this for initialization
    void Start () {

        m_ClawHitSource = gameObject.AddComponent<AudioSource>();
        m_ClawHitSource.loop = false;

	}
}
