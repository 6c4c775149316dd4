/*
 * Loads every prefab from an environment's numbered asset bundle files on disk, one small step per
 * call to Step, so the work can be spread over frames. LoadAllPrefabs resets the state and arms
 * the phase machine. Each Step then checks for the next file, starts a WWW read, waits for it,
 * copies the bundle's prefabs into a name-keyed map, and unloads the bundle before moving on to
 * the next index. Loading is true from the first armed phase until Done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Environment_AssetBundle
{
	private enum LoadingPhase
	{
		None,
		CheckIfThereIsSomeOtherFileToLoad,
		LoadingWWW,
		LoadingPrefab,
		FillObjectPool,
		Done
	}

	private Environment _environment;

	private int _fileIndex;

	private LoadingPhase _phase;

	private WWW _www;

	private AssetBundle _aBundle;

	private UnityEngine.Object[] _lastLoadedPrefabs;

	private Dictionary<string, GameObject> _allPrefabs;

	public bool Loading
	{
		get
		{
			return this._phase != LoadingPhase.None && this._phase != LoadingPhase.Done;
		}
	}

	public Environment environment
	{
		get
		{
			return this._environment;
		}
	}

	public void ChangeEnvironment(Environment env)
	{
		this.DisposeAll();
		this.LoadAllPrefabs(env);
	}

	/// <summary>
	/// Files are numbered from 0 and loading stops at the first index with no file or no bundle in
	/// it, so a gap ends it.
	/// </summary>
	public void LoadAllPrefabs(Environment env)
	{
		this._environment = env;
		this._phase = LoadingPhase.None;
		this._allPrefabs = new Dictionary<string, GameObject>();
		this._lastLoadedPrefabs = null;
		this._fileIndex = 0;
		this._phase = LoadingPhase.CheckIfThereIsSomeOtherFileToLoad;
	}

	public void DisposeAll()
	{
		this.UnloadPrefabs();
		this._allPrefabs = null;
		this._www = null;
		this._aBundle = null;
		this._lastLoadedPrefabs = null;
	}

	public void Step()
	{
		switch (this._phase)
		{
		case LoadingPhase.None:
			break;
		case LoadingPhase.CheckIfThereIsSomeOtherFileToLoad:
			if (this.ThereIsSomeOtherFileToLoad())
			{
				this.LoadWWW();
			}
			else
			{
				this._phase = LoadingPhase.Done;
			}
			break;
		case LoadingPhase.LoadingWWW:
			if (this._www != null && this._www.isDone)
			{
				this._aBundle = this._www.assetBundle;
				// A file that exists but yields no bundle ends the whole run here, instead of
				// skipping to the next index.
				this._phase = this._aBundle != null ? LoadingPhase.LoadingPrefab : LoadingPhase.Done;
			}
			break;
		case LoadingPhase.LoadingPrefab:
			// The bundle reference was already taken from the WWW, so dropping the WWW first does
			// not lose it.
			this.UnloadWWW();
			this.LoadPrefabs();
			this._phase = LoadingPhase.FillObjectPool;
			break;
		case LoadingPhase.FillObjectPool:
			// Unload(false) frees the bundle but keeps the prefabs already loaded from it, which
			// the map still holds.
			this.UnloadBundle();
			this._fileIndex++;
			this._phase = LoadingPhase.CheckIfThereIsSomeOtherFileToLoad;
			break;
		case LoadingPhase.Done:
			break;
		default:
			return;
		}
	}

	private bool ThereIsSomeOtherFileToLoad()
	{
		// For an environment named X and index 0, this resolves to X_0.assetbundle in an
		// assetbundles folder beside the data folder; LoadWWW builds the same path as a file URI.
		string path = Application.dataPath + "/../assetbundles/" + this.environment.name + "_" + this._fileIndex + ".assetbundle";
		FileInfo fileInfo = new FileInfo(path);
		return fileInfo != null && fileInfo.Exists;
	}

	private void LoadWWW()
	{
		this._phase = LoadingPhase.LoadingWWW;
		string uri = "file://" + Application.dataPath + "/../assetbundles/" + this.environment.name + "_" + this._fileIndex + ".assetbundle";
		this._www = new WWW(uri);
	}

	private void LoadPrefabs()
	{
		UnityEngine.Object[] assets = this._aBundle.LoadAll();
		for (int i = 0; i < assets.Length; i++)
		{
			// Only prefabs are kept, not the meshes, materials or textures named like them. When
			// names repeat across files, the first loaded prefab wins.
			if (assets[i] is GameObject && !this._allPrefabs.ContainsKey(assets[i].name))
			{
				this._allPrefabs.Add(assets[i].name, assets[i] as GameObject);
			}
		}
	}

	private void UnloadPrefabs()
	{
		if (this._allPrefabs != null)
		{
			foreach (string name in this._allPrefabs.Keys)
			{
				// The second argument allows destroying assets and not only scene instances, and
				// loaded prefabs are assets.
				UnityEngine.Object.DestroyImmediate(this._allPrefabs[name], true);
			}
			this._allPrefabs.Clear();
		}
		Resources.UnloadUnusedAssets();
	}

	private void UnloadBundle()
	{
		this._aBundle.Unload(false);
		this._aBundle = null;
	}

	private void UnloadWWW()
	{
		this._www = null;
		GC.Collect();
	}
}
