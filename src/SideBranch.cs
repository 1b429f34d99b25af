using UnityEngine;

public class SideBranch : OptionalElement
{
	public bool m_HasChameleon;

    public override bool CheckForRemoval()
    {
		// A pooled branch is checked again on each spawn, before its chameleon marks it.
		m_HasChameleon = false;
		float gameProgress = Frog.instance.m_fGameProgress + 50f;
		// Removal chance is 2*(progress+50)/500: 10% at progress 0, and always removed from
		// progress 200 on.
		float nearness = gameProgress / Mathf.Max(500f, gameProgress) - 0.001f;
		if (Random.value <= nearness * 2f)
		{
			Remove();
			return true;
		}

		return false;
    }
}
