/*
 * Moves a top part up by m_TopRange and back down forever, pausing at each end, with a shadow
 * sliding in step along a fixed direction. A coroutine started by OnSpawn and stopped by OnDespawn
 * sets a shared velocity that FixedUpdate applies, while start, loop and end sounds mark each
 * trip.
 */
using UnityEngine;
using System.Collections;

public class Totem : MonoBehaviour {
    public GameObject m_TopPart;
    public GameObject m_ShadowPart;

    private float m_TopStartY;
    public float m_TopRange = 8f;
    private float m_TopEndY; // start + range

    public float m_TopVelocity = 1f;
    public Vector3 m_ShadowOffset = new Vector3(0,0,0);
    public float m_TopWaitDuration = 1f;
    private Vector3 m_ShadowStart;

    public AudioClip m_TotemStartMoveClip;
    public AudioClip m_TotemEndMoveClip;
    public AudioClip m_TotemMoveLoopClip;
    private AudioSource m_TotemLoopSource;

	// Use this for initialization
	void Start () {
        m_ShadowStart = m_ShadowPart.transform.localPosition;
        // Normalised so the shadow travels exactly as far as the top, along this direction.
        m_ShadowOffset.Normalize();
        m_TopStartY = m_TopPart.transform.localPosition.y;
        m_TopEndY = m_TopStartY + m_TopRange;
        // A dedicated looping source plays the movement loop between the start and end clips.
        m_TotemLoopSource = gameObject.AddComponent<AudioSource>();
        m_TotemLoopSource.clip = m_TotemMoveLoopClip;
        m_TotemLoopSource.volume = 1f;
        m_TotemLoopSource.pitch = 1f;
        m_TotemLoopSource.loop = true;
    }

    float m_fCurVelocity;
    void FixedUpdate()
    {
        // Both the body velocity and a direct position step are applied; the shadow follows at the
        // same speed along m_ShadowOffset.
        m_TopPart.GetComponent<Rigidbody2D>().velocity = new Vector2(0, m_fCurVelocity);
        m_TopPart.transform.localPosition += new Vector3(0, m_fCurVelocity, 0) * Time.fixedDeltaTime;
        m_ShadowPart.transform.localPosition += m_ShadowOffset * m_fCurVelocity * Time.fixedDeltaTime;
    }

    void OnSpawn()
    {
        StartCoroutine("AnimateTotem");
    }

    void OnDespawn()
    {
        StopCoroutine("AnimateTotem");
    }

    IEnumerator AnimateTotem()
    {
        while (true)
        {
            m_fCurVelocity = 0;
            // Rests m_TopWaitDuration seconds at each end of travel.
            yield return new WaitForSeconds(m_TopWaitDuration);
            AudioSource AS = MusicManager.instance.PlayGeneralClip(m_TotemStartMoveClip, 1f, transform, 0f);
            // If no source came back for the start clip, the loop stays silent this trip;
            // otherwise its volume tracks that source each frame.
            if (AS != null)
            {
                m_TotemLoopSource.volume = AS.volume;
                m_TotemLoopSource.Play();
            }
            m_fCurVelocity = m_TopVelocity;
            // The trip ends only when the top passes m_TopEndY, which needs a positive
            // m_TopVelocity.
            while (m_TopPart.transform.localPosition.y < m_TopEndY)
            {
                if (AS != null)
                    m_TotemLoopSource.volume = AS.volume;
                yield return null;
            }
            MusicManager.instance.PlayGeneralClip(m_TotemEndMoveClip, 1f, transform, 0f);
            m_TotemLoopSource.Stop();
            // Snaps to the exact end height, removing the overshoot of the last fixed step.
            Vector3 vPos = m_TopPart.transform.localPosition;
            vPos.y = m_TopEndY;
            m_TopPart.transform.localPosition = vPos;
            m_fCurVelocity = 0;

			
            yield return new WaitForSeconds(m_TopWaitDuration);
            AS = MusicManager.instance.PlayGeneralClip(m_TotemStartMoveClip, 1f, transform, 0f);
            if (AS != null)
            {
                m_TotemLoopSource.volume = AS.volume;
                m_TotemLoopSource.Play();
            }
            m_fCurVelocity = -m_TopVelocity;
            while (m_TopPart.transform.localPosition.y > m_TopStartY)
            {
                if (AS != null)
                    m_TotemLoopSource.volume = AS.volume;
                yield return null;
            }
            MusicManager.instance.PlayGeneralClip(m_TotemEndMoveClip, 1f, transform, 0f);
            m_TotemLoopSource.Stop();
            vPos = m_TopPart.transform.localPosition;
            vPos.y = m_TopStartY;
            m_TopPart.transform.localPosition = vPos;
            // The shadow is reset only here, at the bottom, clearing any drift built up over the
            // round trip.
            m_ShadowPart.transform.localPosition = m_ShadowStart;

            m_fCurVelocity = 0;
        }
    }
}
