/*
 * On Start, adds one to the frog's underwater count for this run.
 */
using UnityEngine;

public class GoldenLily : MonoBehaviour
{
	public float m_MinGoldenLilyDist = 30f;

	private void Start()
	{
		Frog.instance.m_HadUnderWaterThisGo++;
	}
}
