/*
 * Shrinks the element by half of the owner's scaling change (scaling 2 gives 1.5), then removes it
 * with chance m_Probability.
 */
using UnityEngine;

public class RockVegitation : OptionalElement
{
	public float m_Probability = 0.5f;

    public override bool CheckForRemoval()
    {
		//the scaling increases with speed!
		float curScale = m_OwningPS.GetScalingRelativeToPrefab();
		curScale = 1.0f + (curScale - 1.0f) * 0.5f;
		transform.localScale = StartingScale / curScale;

		if (Random.value < m_Probability)
		{
			Remove();
			return true;
		}

		return false;
    }
}
