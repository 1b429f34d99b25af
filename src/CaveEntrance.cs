/*
 * Decides whether a cave entrance stays. It is removed before m_MinCaveDist of progress, or when a
 * random roll fails a keep chance that shrinks with the caves already seen this run.
 */
using System;
using UnityEngine;

public class CaveEntrance : OptionalElement
{
	public float m_MinCaveDist = 30f;

	public override bool CheckForRemoval()
	{
		bool bRemove = false;
		if (Frog.instance.m_fGameProgress < m_MinCaveDist)
		{
			bRemove = true;
		}
		float fKeepChance = 0.5f;
		if (Frog.instance.m_EnteredCaveThisGo)
		{
			fKeepChance /= 3f;
		}
		if (Frog.instance.m_HadCaveSectionThisGo > 0)
		{
			// Example: the base chance 0.5 after entering a cave becomes about 0.167, and with two
			// earlier cave sections it becomes about 0.056.
			fKeepChance /= Frog.instance.m_HadCaveSectionThisGo + 1;
		}
		if (UnityEngine.Random.value > fKeepChance)
		{
			bRemove = true;
		}
		if (bRemove)
		{
			Remove();
			return true;
		}
		Frog.instance.m_HadCaveSectionThisGo++;
		return false;
	}
}
