/*
 * Polls Tutorial.instance.m_Complete every frame and completes the mission on the first frame it
 * is true.
 */
using UnityEngine;

public class CompleteTutorialMission : BaseMission {

    public override string GetDisplayName()
    {
        return string.Format("Tutorial");
    }

    void Update()
    {
        if (!m_Completed && Tutorial.instance.m_Complete)
        {
            Complete();
        }
    }
}
