/*
 * Keeps a chameleon only past progress 100 and on a roughly 5% roll, then marks its parent
 * SideBranch as having one.
 */
using System;
using UnityEngine;

public class Chameleon : OptionalElement
{
	public override bool CheckForRemoval()
	{
		float fGameProgress = Frog.instance.m_fGameProgress;
		if (UnityEngine.Random.value <= 0.95f || fGameProgress < 100f)
		{
			Remove();
			return true;
		}
		SideBranch sideBranch = GetComponentInParent<SideBranch>();
		if (sideBranch != null)
		{
			sideBranch.m_HasChameleon = true;
		}
		return false;
	}
}
