using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads an environment's segment prefabs from Resources, fills its segment arrays, pools one copy
/// of each and builds its lookups.
/// </summary>
public class Environment_Resources
{
	private Dictionary<string, GameObject> _allPrefabs;

	private Environment _env;

	public void LoadFromResources(Environment env)
	{
		// Loading the same environment again does nothing; call DisposeAll before switching.
		if (this._env != env)
		{
			// Names are collected into one list without repeats, so a prefab used in several roles
			// is loaded once.
			List<string> list = new List<string>();
			for (int i = 0; i < env.straightSegmentsStr.Length; i++)
			{
				if (!list.Contains(env.straightSegmentsStr[i]))
				{
					list.Add(env.straightSegmentsStr[i]);
				}
			}
			for (int j = 0; j < env.afterCornerSegmentsStr.Length; j++)
			{
				if (!list.Contains(env.afterCornerSegmentsStr[j]))
				{
					list.Add(env.afterCornerSegmentsStr[j]);
				}
			}
			for (int k = 0; k < env.cornerSegmentsStr.Length; k++)
			{
				if (!list.Contains(env.cornerSegmentsStr[k]))
				{
					list.Add(env.cornerSegmentsStr[k]);
				}
			}
			for (int l = 0; l < env.lastEnvironmentSegmentsStr.Length; l++)
			{
				if (!list.Contains(env.lastEnvironmentSegmentsStr[l]))
				{
					list.Add(env.lastEnvironmentSegmentsStr[l]);
				}
			}
			for (int m = 0; m < env.firstEnvironmentSegmentsStr.Length; m++)
			{
				if (!list.Contains(env.firstEnvironmentSegmentsStr[m]))
				{
					list.Add(env.firstEnvironmentSegmentsStr[m]);
				}
			}
			// This repeats the first-segment pass; the Contains check means it adds nothing.
			for (int n = 0; n < env.firstEnvironmentSegmentsStr.Length; n++)
			{
				if (!list.Contains(env.firstEnvironmentSegmentsStr[n]))
				{
					list.Add(env.firstEnvironmentSegmentsStr[n]);
				}
			}
			// Tutorial prefabs live in a Tutorial subfolder, so their path gets that prefix.
			for (int num = 0; num < env.tutorialSegmentsStr.Length; num++)
			{
				if (!list.Contains("Tutorial/" + env.tutorialSegmentsStr[num]))
				{
					list.Add("Tutorial/" + env.tutorialSegmentsStr[num]);
				}
			}
			this._env = env;
			this._allPrefabs = new Dictionary<string, GameObject>();
			for (int num2 = 0; num2 < list.Count; num2++)
			{
				// The path is "<env name>/<segment name>". A missing prefab gives null and the
				// next line throws.
				GameObject gameObject = Resources.Load(env.name + "/" + list[num2]) as GameObject;
				// The key is the asset name, not the requested path. Tutorial names are stored
				// without the folder prefix, so the tutorial lookups below match them.
				this._allPrefabs.Add(gameObject.name, gameObject);
			}
			if (env.tutorialSegmentsStr.Length > 0)
			{
				WorldDirector.instance.tutorialSegments = new Segment[env.tutorialSegmentsStr.Length];
			}
			env.straightSegments = new Segment[env.straightSegmentsStr.Length];
			env.afterCornerSegments = new Segment[env.afterCornerSegmentsStr.Length];
			env.cornerSegments = new Segment[env.cornerSegmentsStr.Length];
			env.lastEnvironmentSegments = new Segment[env.lastEnvironmentSegmentsStr.Length];
			env.firstEnvironmentSegments = new Segment[env.firstEnvironmentSegmentsStr.Length];
			// Names not found leave null slots, and GenerateDictionaries throws on a null straight
			// segment.
			for (int num3 = 0; num3 < env.tutorialSegmentsStr.Length; num3++)
			{
				if (this._allPrefabs.ContainsKey(env.tutorialSegmentsStr[num3]))
				{
					WorldDirector.instance.tutorialSegments[num3] = this._allPrefabs[env.tutorialSegmentsStr[num3]].GetComponent<Segment>();
				}
			}
			for (int num4 = 0; num4 < env.straightSegmentsStr.Length; num4++)
			{
				if (this._allPrefabs.ContainsKey(env.straightSegmentsStr[num4]))
				{
					env.straightSegments[num4] = this._allPrefabs[env.straightSegmentsStr[num4]].GetComponent<Segment>();
				}
			}
			for (int num5 = 0; num5 < env.afterCornerSegmentsStr.Length; num5++)
			{
				if (this._allPrefabs.ContainsKey(env.afterCornerSegmentsStr[num5]))
				{
					env.afterCornerSegments[num5] = this._allPrefabs[env.afterCornerSegmentsStr[num5]].GetComponent<Segment>();
				}
			}
			for (int num6 = 0; num6 < env.cornerSegmentsStr.Length; num6++)
			{
				if (this._allPrefabs.ContainsKey(env.cornerSegmentsStr[num6]))
				{
					env.cornerSegments[num6] = this._allPrefabs[env.cornerSegmentsStr[num6]].GetComponent<Segment>();
				}
			}
			for (int num7 = 0; num7 < env.lastEnvironmentSegmentsStr.Length; num7++)
			{
				if (this._allPrefabs.ContainsKey(env.lastEnvironmentSegmentsStr[num7]))
				{
					env.lastEnvironmentSegments[num7] = this._allPrefabs[env.lastEnvironmentSegmentsStr[num7]].GetComponent<Segment>();
				}
			}
			for (int num8 = 0; num8 < env.firstEnvironmentSegmentsStr.Length; num8++)
			{
				if (this._allPrefabs.ContainsKey(env.firstEnvironmentSegmentsStr[num8]))
				{
					env.firstEnvironmentSegments[num8] = this._allPrefabs[env.firstEnvironmentSegmentsStr[num8]].GetComponent<Segment>();
				}
			}
			// Each distinct prefab gets one pooled instance.
			foreach (GameObject current in this._allPrefabs.Values)
			{
				GameObjectPool.AddObjectToPool(current, 1);
			}
			// Done last because the lookups read the arrays that were just filled.
			env.GenerateDictionaries();
		}
	}

	/// <summary>
	/// Clears references to the environment and its prefabs so unused assets can be freed, then
	/// empties the pool.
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
