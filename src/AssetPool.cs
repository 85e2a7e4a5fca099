/*
 * Reuses GameObjects. Destroy deactivates objects that Instantiate made and files them under their
 * prefab. Instantiate hands back the most recently filed one, reactivated, before cloning anew.
 * Objects made elsewhere are destroyed outright.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AssetPool
{
	private static Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();
	private static Dictionary<GameObject, GameObject> sources = new Dictionary<GameObject, GameObject>();

	public static GameObject Instantiate(GameObject prefab)
	{
		List<GameObject> free;
		if(pool.TryGetValue(prefab, out free))
		{
			while(free.Count > 0)
			{
				GameObject pooled = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
				// Entries destroyed elsewhere meanwhile read as null and are dropped.
				if(pooled != null)
				{
					pooled.SetActive(true);
					return pooled;
				}
			}
		}

		GameObject obj = Object.Instantiate(prefab) as GameObject;
		sources[obj] = prefab;
		return obj;
	}

	public static void Destroy(GameObject obj)
	{
		GameObject prefab;
		if(!sources.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}

		obj.SetActive(false);
		if(!pool.ContainsKey(prefab))
		{
			pool[prefab] = new List<GameObject>();
		}
		pool[prefab].Add(obj);
	}
}
