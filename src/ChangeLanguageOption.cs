/*
 * Toggles the interface language between "Francais" and "English", stores it in PlayerPrefs and
 * relabels the child UILabel. Start restores the stored choice and defaults to "Francais".
 */
using UnityEngine;

public class ChangeLanguageOption : MonoBehaviour 
{
	private string language = "Francais";
	// Use this for initialization
	void Start () 
	{
		if (PlayerPrefs.HasKey("BALADIN_OPTION_LANGUAGE"))
		{
			language = PlayerPrefs.GetString("BALADIN_OPTION_LANGUAGE");
		}

		Localization.language = language;
		GetComponentInChildren<UILabel>().text = Localization.Get("Language");
	}

	public void ChangeLanguage()
	{
		// Any other value, including an unexpected stored string, switches back to "Francais".
		if (language == "Francais")
		{
			language = "English";
		}
		else
		{
			language = "Francais";
		}
		
		Localization.language = language;
		PlayerPrefs.SetString("BALADIN_OPTION_LANGUAGE", language);
		GetComponentInChildren<UILabel>().text = Localization.Get("Language");
	}
}
