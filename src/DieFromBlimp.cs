/*
 * Completes the first time Blimp.OnBlimpStart fires while the mission is enabled. It keeps no
 * count and shows no progress.
 */
using UnityEngine;

public class DieFromBlimp : BaseMission {
    public override string GetDisplayName()
    {
        return string.Format("reach the Blimp");
    }

    void OnEnable()
    {
        Blimp.OnBlimpStart += new Blimp.BlimpStart(OnBlimpStart);
    }

    void OnDisable()
    {
        Blimp.OnBlimpStart -= new Blimp.BlimpStart(OnBlimpStart);
    }

    private void OnBlimpStart()
    {
        if (!m_Completed)
        {
            Complete();
        }
    }
}
