/*
 * Plays a random clip variation through a pool of AudioSources that Start adds to this GameObject.
 * Each Play call takes the next source in round-robin order and fills in volume, pitch and pan
 * from its arguments or the public defaults. If that source is still busy, the sound is dropped.
 */
using UnityEngine;

public class AudioEffect : MonoBehaviour
{
    /// <summary>
    /// Sentinel for Play's optional arguments: any argument equal to it falls back to the matching
    /// public field, so this exact value can't be passed as a real setting.
    /// </summary>
    public const float AE_DEFAULT = -8;

    public int m_MaxInstances = 1;

    public float m_DefaultVolume = 1.0f;
    public float m_DefaultPitch = 1.0f;

    public AudioClip[] m_arrVariations;

    public float m_VolumeRange;
    public float m_PitchRange;
    public float m_Pan;

    private AudioSource[] m_arrInstances;
    private int m_CurInstance;

    void Start()
    {
        // Removes every AudioSource on the GameObject, not only pooled ones, so repeated Start
        // calls don't pile up sources.
        Clean();
        m_arrInstances = new AudioSource[m_MaxInstances];
        for (int i = 0; i < m_arrInstances.Length; ++i)
        {
            m_arrInstances[i] = gameObject.AddComponent<AudioSource>();
        }

        m_CurInstance = 0;
    }
    public void Clean()
    {
        m_arrInstances = GetComponents<AudioSource>();

        for (int i = 0; i < m_arrInstances.Length; ++i)
        {
            if (m_arrInstances[i] != null)
            {
                DestroyImmediate(m_arrInstances[i]);
                m_arrInstances[i] = null;
            }
        }
        m_arrInstances = null;

        m_CurInstance = 0;
    }

    public AudioSource Play(float fVol=    AE_DEFAULT
                                      , float fVolRange=   AE_DEFAULT
                                      , float fPitch=   AE_DEFAULT
                                      , float fPitchRange= AE_DEFAULT
                                      , float fPan=      AE_DEFAULT)
    {
        // Outside play mode Start may not have run, so the pool is rebuilt on each call.
        if (!Application.isPlaying)
        {
            Start();
        }

        // Over-ride defaults
        float vol;
        if (fVol == AE_DEFAULT) vol = m_DefaultVolume;
        else vol = fVol;
        // Adds a uniform spread centred on the base: a range of 0.2 around volume 1.0 gives 0.9 to
        // 1.1.
        if (fVolRange == AE_DEFAULT) vol += (Random.value - 0.5f) * m_VolumeRange;
        else vol += (Random.value - 0.5f) * fVolRange;
        float pitch;
        if (fPitch == AE_DEFAULT) pitch = m_DefaultPitch;
        else pitch = fPitch;
        if (fPitchRange == AE_DEFAULT) pitch += (Random.value - 0.5f) * m_PitchRange;
        else pitch += (Random.value - 0.5f) * fPitchRange;
        float pan;
        if (fPan == AE_DEFAULT) pan = m_Pan;
        else pan = fPan;

        // Ignore this sound, if pool if over-run
        if (m_arrInstances[m_CurInstance].isPlaying)
        {
            Debug.LogWarning("Not enough audio instances for effect " + name);
            return null;
        }

        // Play sound
        AudioSource theSound = m_arrInstances[m_CurInstance];
        theSound.clip = m_arrVariations[Random.Range(0, m_arrVariations.Length )];
        theSound.volume = vol;
        theSound.pitch = pitch;
        theSound.panStereo = pan;
        theSound.Play();
        // Wraps the index: with 3 instances it cycles 0, 1, 2, 0.
        ++m_CurInstance;
        m_CurInstance %= m_arrInstances.Length;

        return theSound;
    }
}
