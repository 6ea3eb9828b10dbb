/*
 * Toggles the subtitle setting, stored in PlayerPrefs as 1 or 0 and defaulting to on, and shows
 * the matching localized Yes or No label. SubtitleManager reads the same key.
 */
using UnityEngine;

public class ChangeSubtitlesOption : MonoBehaviour 
{
	private bool subtitles;
	private UILocalize localize;
	// Use this for initialization
	void Start () 
	{
		subtitles = PlayerPrefs.GetInt("BALADIN_OPTION_SUBTITLE", 1) == 1;

		localize = transform.GetComponentInChildren<UILocalize>();
		
		ChangeLabel();
	}

	public void ChangeSubtitles()
	{
		subtitles = !subtitles;
		PlayerPrefs.SetInt("BALADIN_OPTION_SUBTITLE", subtitles?1:0);
		ChangeLabel();
	}

	private void ChangeLabel()
	{
		localize.key = "Subtitles_Label_" + (subtitles?"Yes":"No");
		localize.GetComponent<UILabel>().text = Localization.Get("Subtitles_Label_" + (subtitles?"Yes":"No"));
	}
}
