/*
 * Picks the UI language from the system language at start, and again whenever testLanguage is
 * changed later in the inspector. Each pick stores the language in Localization, builds a matching
 * CultureInfo and swaps fonts through FontSwapper.
 */
using System.Globalization;
using UnityEngine;

public class Lang : MonoBehaviour
{
	public SystemLanguage testLanguage;

	private SystemLanguage prevTestLanguage;

	private CultureInfo _cultureInfo;

	public CultureInfo cultureInfo
	{
		get
		{
			return this._cultureInfo;
		}
	}

	public string currentLanguage
	{
		get
		{
			return Localization.language;
		}
		set
		{
			Localization.language = value;
		}
	}

	private void Awake()
	{
		Localization.defaultLanguage = "en-US";
	}

	private void Start()
	{
		// Only a later change of testLanguage overrides the system language.
		this.prevTestLanguage = this.testLanguage;
		this.SetLanguage(Application.systemLanguage);
	}

	private void Update()
	{
		if (this.testLanguage != this.prevTestLanguage)
		{
			this.SetLanguage(this.testLanguage);
			this.prevTestLanguage = this.testLanguage;
		}
	}

	public void SetLanguage(SystemLanguage lang)
	{
		// Only these six languages get their own tag; every other one, English included, falls
		// back to en-US.
		switch (lang)
		{
		case SystemLanguage.Chinese:
			this.SetLanguage("zh-CN", string.Empty);
			break;
		case SystemLanguage.Japanese:
			this.SetLanguage("ja-JP", string.Empty);
			break;
		case SystemLanguage.German:
			this.SetLanguage("de-DE", string.Empty);
			break;
		case SystemLanguage.French:
			this.SetLanguage("fr-FR", string.Empty);
			break;
		case SystemLanguage.Spanish:
			this.SetLanguage("es-ES", string.Empty);
			break;
		case SystemLanguage.Russian:
			this.SetLanguage("ru-RU", string.Empty);
			break;
		default:
			this.SetLanguage("en-US", string.Empty);
			break;
		}
	}

	public void SetLanguage(string lang, string cinfo = "")
	{
		// An empty culture name means the language tag doubles as the culture, as it does in every
		// call from the switch.
		if (cinfo == string.Empty)
		{
			cinfo = lang;
		}
		this.currentLanguage = lang;
		// Passing false ignores any user overrides of the culture's settings on the device.
		this._cultureInfo = new CultureInfo(cinfo, false);
		FontSwapper.instance.ChangeFonts(lang);
	}
}
