using System;
using UnityEngine;
using Lean;

/// <summary>
/// Creates one LeanPool per prefab used by any GraphicsLayer, including inactive ones, so later
/// spawns come from pools.
/// </summary>
public class CreatePrefabPools : MonoBehaviour
{
	private void Awake()
	{
		// The first pool creator claims this transform as the shared parent; existing roots are
		// kept.
		if (LeanPool.RootOfAllPools == null)
		{
			LeanPool.RootOfAllPools = base.transform;
		}
		GraphicsLayer[] array = Resources.FindObjectsOfTypeAll<GraphicsLayer>();
		foreach (GraphicsLayer graphicsLayer in array)
		{
			for (int j = 0; j < graphicsLayer.m_arrPrefabs.Length; j++)
			{
				GameObject gameObject = graphicsLayer.m_arrPrefabs[j];
				if (!(gameObject != null))
				{
					continue;
				}
				// A PrefabGroup stands for its members, so each member gets its own pool instead
				// of the group object.
				PrefabGroup component = gameObject.GetComponent<PrefabGroup>();
				if ((bool)component)
				{
					for (int k = 0; k < component.arrPrefabs.Length; k++)
					{
						// Skips prefabs that already have a pool, as several layers can share one
						// prefab.
						if (!(LeanPool.AllPools.Find((LeanPool pr) => pr.Prefab == component.arrPrefabs[k]) == null))
						{
							continue;
						}
						LeanPool component2 = new GameObject(component.arrPrefabs[k].name + " Pool").AddComponent<LeanPool>();
						component2.Prefab = component.arrPrefabs[k];
						// EdgeCloud prefabs preload 10 instances, all others 5.
						if (component2.Prefab.name.Contains("EdgeCloud"))
						{
							component2.Preload = 10;
						}
						else
						{
							component2.Preload = 5;
						}
						component2.UpdatePreload();
						// The pool object is deactivated right after preloading.
						component2.gameObject.SetActive(value: false);
					}
				}
				else if (LeanPool.AllPools.Find((LeanPool pr) => pr.Prefab == gameObject) == null)
				{
					LeanPool component3 = new GameObject(gameObject.name + " Pool").AddComponent<LeanPool>();
					component3.Prefab = gameObject;
					if (component3.Prefab.name.Contains("EdgeCloud"))
					{
						component3.Preload = 10;
					}
					else
					{
						component3.Preload = 5;
					}
					component3.UpdatePreload();
					component3.gameObject.SetActive(value: false);
				}
			}
		}
	}
}
