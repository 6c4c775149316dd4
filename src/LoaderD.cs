/*
 * Makes sure the Android expansion file is present through GooglePlayDownloader before loading the
 * game level, logging each step to an optional on-screen label. With no external path, it stops
 * there and loads nothing. With the main file missing, it requests the file and polls until it
 * appears.
 */
using System.Collections;
using UnityEngine;

public class LoaderD : MonoBehaviour
{
	public string levelName;

	public UILabel log;

	public bool showLog;

	private string expPath;

	private bool downloadStarted;

	private void Start()
	{
		if (this.log)
		{
			this.log.gameObject.SetActive(this.showLog);
		}
		this.Log("LoaderD.Start\n");
		this.downloadStarted = false;
		this.expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (this.expPath == null)
		{
			this.Log("OBB DOWNLOAD: External Path not found\n");
		}
		else
		{
			string mainOBBPath = GooglePlayDownloader.GetMainOBBPath(this.expPath);
			string patchOBBPath = GooglePlayDownloader.GetPatchOBBPath(this.expPath);
			this.Log("OBB DOWNLOAD: External Path: " + this.expPath + "\n");
			this.Log("OBB DOWNLOAD: Main Path: " + mainOBBPath + "\n");
			this.Log("OBB DOWNLOAD: Patch Path: " + patchOBBPath + "\n");
			if (mainOBBPath == null)
			{
				this.Log("OBB DOWNLOAD: Main was null and OBB will be fetched now\n");
				GooglePlayDownloader.FetchOBB();
				this.Log("OBB DOWNLOAD: OBB has been fetched\n");
				base.StartCoroutine(this.loadLevel());
			}
			else
			{
				this.LoadLevel();
			}
		}
	}

	protected IEnumerator loadLevel()
	{
		string mainPath;
		do
		{
			this.Log("OBB DOWNLOAD: Trying to fetch main path\n");
			// Polls every half second, with no time limit, until the main file path exists.
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(this.expPath);
			this.Log("OBB DOWNLOAD: Main path = " + mainPath + "\n");
		}
		while (mainPath == null);
		// Keeps the file from being opened and the level loaded a second time.
		if (!this.downloadStarted)
		{
			this.Log("OBB DOWNLOAD: Load OBB from mainPath: " + mainPath + "\n");
			this.downloadStarted = true;
			string uri = "file://" + mainPath;
			// Uses version 0 with the caching API; the level loads once the request completes,
			// whatever its outcome.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;
			this.LoadLevel();
		}
		yield break;
	}

	private void LoadLevel()
	{
		if (this.levelName != string.Empty)
		{
			this.Log("About to load " + this.levelName);
			Application.LoadLevel(this.levelName);
		}
		else
		{
			this.Log("About to load level 1");
			// An empty levelName falls back to build index 1.
			Application.LoadLevel(1);
		}
	}

	private void Log(string text)
	{
		if (this.log)
		{
			this.log.text += text;
		}
		Debug.Log(text);
	}
}
