/*
 * Keeps the flag hanging down with a kinematic body until the run's progress passes the all-time
 * best, then tips it almost upright, hands it to physics, and plays the personal-best sound once;
 * OnDespawn restores the hanging state.
 */
using UnityEngine;

public class HighScorePole : MonoBehaviour
{
    private bool m_bWasDown = true;
    public GameObject m_Flag;

    void Awake()
    {
        OnDespawn();
    }

    void OnDespawn()
    {
        m_Flag.GetComponent<Rigidbody2D>().isKinematic = true;
        m_Flag.transform.eulerAngles = new Vector3(0, 0, 180);
        m_bWasDown = true;
    }

    void Update()
    {
        if (!m_bWasDown)
        {
            return;
        }

        if (Frog.instance.m_fGameProgress > StatsManager.instance.m_AllTimeStats.m_BestDistance)
        {
            if (m_bWasDown)
            {
                // The flag is set to 0 degrees before ReInit and then to 178 degrees, just short
                // of hanging.
                m_Flag.transform.eulerAngles = new Vector3(0, 0, 0);
                m_Flag.GetComponent<KeepDirection2D>().ReInit();
                m_Flag.transform.eulerAngles = new Vector3(0, 0, 178);

                m_Flag.GetComponent<Rigidbody2D>().isKinematic = false;
                m_bWasDown = false;

                UISounds.instance.PlayPersonalBest();
            }
        }
        else
        {
            OnDespawn();
        }
    }
}
