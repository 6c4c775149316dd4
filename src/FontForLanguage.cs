/*
 * Serializable group of three fonts tied to one language ID.
 */
using UnityEngine;

[System.Serializable]
public class FontForLanguage
{
	public string languageID;
	public UIFont defaultLabels;
	public UIFont glow;
	public UIFont headers;
}
