/*
 * Resolves an environment's segment name lists into prefabs loaded from Resources. It then fills
 * the environment's Segment arrays and the director's tutorial array, hands each prefab to the
 * object pool and builds the lane lookups. LoadFromResources does nothing when the same
 * environment is already loaded. DisposeAll undoes all of it and forgets the environment, so the
 * next load runs in full.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Environment_Resources
{
	private Dictionary<string, GameObject> _allPrefabs;

	private Environment _env;

	public void LoadFromResources(Environment env)
	{
		// Reference comparison: the same Environment object is loaded only once until DisposeAll
		// clears _env.
		if (this._env != env)
		{
			// A name shared between lists is collected once, so its prefab is loaded and pooled
			// once; tutorial names get a Tutorial/ subfolder prefix.
			List<string> names = new List<string>();
			for (int i = 0; i < env.straightSegmentsStr.Length; i++)
			{
				if (!names.Contains(env.straightSegmentsStr[i]))
				{
					names.Add(env.straightSegmentsStr[i]);
				}
			}
			for (int i = 0; i < env.afterCornerSegmentsStr.Length; i++)
			{
				if (!names.Contains(env.afterCornerSegmentsStr[i]))
				{
					names.Add(env.afterCornerSegmentsStr[i]);
				}
			}
			for (int i = 0; i < env.cornerSegmentsStr.Length; i++)
			{
				if (!names.Contains(env.cornerSegmentsStr[i]))
				{
					names.Add(env.cornerSegmentsStr[i]);
				}
			}
			for (int i = 0; i < env.lastEnvironmentSegmentsStr.Length; i++)
			{
				if (!names.Contains(env.lastEnvironmentSegmentsStr[i]))
				{
					names.Add(env.lastEnvironmentSegmentsStr[i]);
				}
			}
			for (int i = 0; i < env.firstEnvironmentSegmentsStr.Length; i++)
			{
				if (!names.Contains(env.firstEnvironmentSegmentsStr[i]))
				{
					names.Add(env.firstEnvironmentSegmentsStr[i]);
				}
			}
			for (int i = 0; i < env.firstEnvironmentSegmentsStr.Length; i++)
			{
				if (!names.Contains(env.firstEnvironmentSegmentsStr[i]))
				{
					names.Add(env.firstEnvironmentSegmentsStr[i]);
				}
			}
			for (int i = 0; i < env.tutorialSegmentsStr.Length; i++)
			{
				if (!names.Contains("Tutorial/" + env.tutorialSegmentsStr[i]))
				{
					names.Add("Tutorial/" + env.tutorialSegmentsStr[i]);
				}
			}
			this._env = env;
			this._allPrefabs = new Dictionary<string, GameObject>();
			for (int i = 0; i < names.Count; i++)
			{
				// For an environment named A and tutorial name B, the path is A/Tutorial/B. The
				// key is the asset's own name without folders, which is why the lookups below use
				// bare names.
				GameObject prefab = Resources.Load(env.name + "/" + names[i]) as GameObject;
				this._allPrefabs.Add(prefab.name, prefab);
			}
			// With no tutorial names, the director's existing tutorial array is left as it is.
			if (env.tutorialSegmentsStr.Length > 0)
			{
				WorldDirector.instance.tutorialSegments = new Segment[env.tutorialSegmentsStr.Length];
			}
			// Each array matches its name list in length, and a slot whose name has no loaded
			// prefab stays null.
			env.straightSegments = new Segment[env.straightSegmentsStr.Length];
			env.afterCornerSegments = new Segment[env.afterCornerSegmentsStr.Length];
			env.cornerSegments = new Segment[env.cornerSegmentsStr.Length];
			env.lastEnvironmentSegments = new Segment[env.lastEnvironmentSegmentsStr.Length];
			env.firstEnvironmentSegments = new Segment[env.firstEnvironmentSegmentsStr.Length];
			for (int i = 0; i < env.tutorialSegmentsStr.Length; i++)
			{
				if (this._allPrefabs.ContainsKey(env.tutorialSegmentsStr[i]))
				{
					WorldDirector.instance.tutorialSegments[i] = this._allPrefabs[env.tutorialSegmentsStr[i]].GetComponent<Segment>();
				}
			}
			for (int i = 0; i < env.straightSegmentsStr.Length; i++)
			{
				if (this._allPrefabs.ContainsKey(env.straightSegmentsStr[i]))
				{
					env.straightSegments[i] = this._allPrefabs[env.straightSegmentsStr[i]].GetComponent<Segment>();
				}
			}
			for (int i = 0; i < env.afterCornerSegmentsStr.Length; i++)
			{
				if (this._allPrefabs.ContainsKey(env.afterCornerSegmentsStr[i]))
				{
					env.afterCornerSegments[i] = this._allPrefabs[env.afterCornerSegmentsStr[i]].GetComponent<Segment>();
				}
			}
			for (int i = 0; i < env.cornerSegmentsStr.Length; i++)
			{
				if (this._allPrefabs.ContainsKey(env.cornerSegmentsStr[i]))
				{
					env.cornerSegments[i] = this._allPrefabs[env.cornerSegmentsStr[i]].GetComponent<Segment>();
				}
			}
			for (int i = 0; i < env.lastEnvironmentSegmentsStr.Length; i++)
			{
				if (this._allPrefabs.ContainsKey(env.lastEnvironmentSegmentsStr[i]))
				{
					env.lastEnvironmentSegments[i] = this._allPrefabs[env.lastEnvironmentSegmentsStr[i]].GetComponent<Segment>();
				}
			}
			for (int i = 0; i < env.firstEnvironmentSegmentsStr.Length; i++)
			{
				if (this._allPrefabs.ContainsKey(env.firstEnvironmentSegmentsStr[i]))
				{
					env.firstEnvironmentSegments[i] = this._allPrefabs[env.firstEnvironmentSegmentsStr[i]].GetComponent<Segment>();
				}
			}
			foreach (GameObject prefab in this._allPrefabs.Values)
			{
				// Every loaded prefab, from every list, is handed to the pool with a count of 1.
				GameObjectPool.AddObjectToPool(prefab, 1);
			}
			// Runs last, so the lane maps are built from the arrays just filled.
			env.GenerateDictionaries();
		}
	}

	/// <summary>
	/// Works with nothing loaded: the null checks skip the environment and map steps, while the
	/// tutorial array is still cleared and the pool unloaded.
	/// </summary>
	public void DisposeAll()
	{
		WorldDirector.instance.tutorialSegments = null;
		if (this._env != null)
		{
			this._env.straightSegments = null;
			this._env.afterCornerSegments = null;
			this._env.cornerSegments = null;
			this._env.lastEnvironmentSegments = null;
			this._env.firstEnvironmentSegments = null;
			this._env.ClearDictionaries();
			this._env = null;
		}
		if (this._allPrefabs != null)
		{
			this._allPrefabs.Clear();
			this._allPrefabs = null;
			Resources.UnloadUnusedAssets();
		}
		GameObjectPool.UnloadPool();
		GC.Collect();
	}
}
