/*
 * On Awake, scans every GraphicsLayer found by Resources.FindObjectsOfTypeAll and creates one
 * inactive LeanPool per distinct prefab. A prefab with a PrefabGroup is expanded into the group's
 * member prefabs. Each pool preloads 10 instances when the prefab name contains EdgeCloud and 5
 * otherwise. This transform becomes RootOfAllPools when none is set yet.
 */
using System;
using UnityEngine;
using Lean;

public class CreatePrefabPools : MonoBehaviour
{
	private void Awake()
	{
		if (LeanPool.RootOfAllPools == null)
		{
			LeanPool.RootOfAllPools = base.transform;
		}
		foreach (GraphicsLayer graphicsLayer in Resources.FindObjectsOfTypeAll<GraphicsLayer>())
		{
			for (int j = 0; j < graphicsLayer.m_arrPrefabs.Length; j++)
			{
				GameObject prefab = graphicsLayer.m_arrPrefabs[j];
				if (prefab == null)
				{
					continue;
				}
				PrefabGroup group = prefab.GetComponent<PrefabGroup>();
				if (group)
				{
					for (int k = 0; k < group.arrPrefabs.Length; k++)
					{
						// This search over all existing pools stops a prefab listed by several
						// layers or groups from getting a second pool.
						if (LeanPool.AllPools.Find((LeanPool pr) => pr.Prefab == group.arrPrefabs[k]) != null)
						{
							continue;
						}
						LeanPool pool = new GameObject(group.arrPrefabs[k].name + " Pool").AddComponent<LeanPool>();
						pool.Prefab = group.arrPrefabs[k];
						if (pool.Prefab.name.Contains("EdgeCloud"))
						{
							pool.Preload = 10;
						}
						else
						{
							pool.Preload = 5;
						}
						pool.UpdatePreload();
						// The pool object is switched off only after UpdatePreload has run.
						pool.gameObject.SetActive(value: false);
					}
				}
				else if (LeanPool.AllPools.Find((LeanPool pr) => pr.Prefab == prefab) == null)
				{
					LeanPool pool = new GameObject(prefab.name + " Pool").AddComponent<LeanPool>();
					pool.Prefab = prefab;
					if (pool.Prefab.name.Contains("EdgeCloud"))
					{
						pool.Preload = 10;
					}
					else
					{
						pool.Preload = 5;
					}
					pool.UpdatePreload();
					pool.gameObject.SetActive(value: false);
				}
			}
		}
	}
}
