/*
 * Singleton, found lazily with FindObjectOfType, that redirects the prefab fonts to the set for a
 * language by setting each font's replacement. Unmatched IDs and destruction fall back to the
 * first set.
 */
using UnityEngine;

public class FontSwapper : MonoBehaviour {

	private static FontSwapper _instance = null;
    public static FontSwapper instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType(typeof(FontSwapper)) as FontSwapper;
            if (_instance == null) Debug.LogError("Could not locate an FontSwapper object");
            return _instance;
        }
    }
    public static bool ThereIsAnActiveInstance()
    {
        // Checks only the cached reference, so it stays false until the instance getter has found
        // an object.
        return (_instance != null && _instance.gameObject != null);
    }
	
	public FontForLanguage prefabRefs;
	public FontForLanguage[] fonts;
	
	public void ChangeFonts(string languageID)
	{
		for(int i = 0; i < this.fonts.Length; ++i)
			if(this.fonts[i].languageID == languageID)
			{
				this.ChangeFonts(i);
				return;
			}
		
		this.ChangeFonts(0);
	}
	
	private void ChangeFonts(int index)
	{
		this.prefabRefs.defaultLabels.replacement = this.fonts[index].defaultLabels;
		this.prefabRefs.headers.replacement = this.fonts[index].headers;
		this.prefabRefs.glow.replacement = this.fonts[index].glow;
	}
	
	void OnDestroy()
	{
		ChangeFonts(0);
	}
}
