/*
 * Static helpers for filling a template string, playing a random sound and resizing an NGUI widget
 * to the screen height while keeping its proportions.
 */
using UnityEngine;

public class Functions {
	public static string ReplaceFirst(string text, string search, string replace) {
		// An empty search string matches at index 0, so the replacement is put in front of the
		// text.
		int pos = text.IndexOf(search);
		if (pos < 0)
		{
		  return text;
		}
		return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
	}
	
	public static void PlayRandom(AudioSource audioSource, AudioClip[] arr) {
      // The integer overload of Random.Range excludes the maximum, so any index from 0 to Length-1
      // can be chosen; arr must not be empty.
      audioSource.PlayOneShot(arr[Random.Range(0, arr.Length)]);
    }

	public static string GetV(string keyV, int val) {
		string str = Localization.Get(keyV);
		return ReplaceFirst(str, "%s", val.ToString());
	}

	// target needs to have its size offset changed
	public static void FillHeight(UIWidget target) {
		int height = Screen.height;
		
		float aspectRatio = (float) target.width / (float) target.height;
		Debug.Log(target.width + "/" + target.height + " = " + aspectRatio + "; " +  height);
		
		
		target.height = height;
		// Example: a 200x100 widget on a 768-pixel-high screen has ratio 2 and becomes 1536x768.
		target.width = Mathf.RoundToInt(target.height * aspectRatio);
		Debug.Log(target.width + "/" + target.height);
	}
}
