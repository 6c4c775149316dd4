// Stand-in for the Google Play expansion-file (OBB) downloader: the device's expansion folder is a
// plain folder (OBB_DIR, else ~/.local/share/unity-stand-in/obb); FetchOBB "downloads" the main
// file by writing it there a moment later.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	const string MainFile = "main.1.obb";
	const string PatchFile = "patch.1.obb";

	// Where the expansion files go.
	static string expansionFolder
	{
		get
		{
			string dir = Environment.GetEnvironmentVariable("OBB_DIR");
			if (!string.IsNullOrEmpty(dir))
				return dir;
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-stand-in", "obb");
		}
	}

	public static string GetExpansionFilePath() { return expansionFolder; }

	public static string GetMainOBBPath(string expansionFilePath) { return Existing(expansionFilePath, MainFile); }
	public static string GetPatchOBBPath(string expansionFilePath) { return Existing(expansionFilePath, PatchFile); }

	static string Existing(string folder, string file)
	{
		if (folder == null)
			return null;
		string path = Path.Combine(folder, file);
		return File.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		string folder = expansionFolder;
		Host.Schedule(1f, () =>
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, MainFile), "expansion file\n");
			Debug.Log("GooglePlayDownloader: " + MainFile + " fetched");
		});
	}
}
