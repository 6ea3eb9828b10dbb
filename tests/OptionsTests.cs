/*
 * Builds the options panel and the subtitle manager and checks the language and subtitle toggles.
 * The checks cover the BALADIN_OPTION_LANGUAGE and BALADIN_OPTION_SUBTITLE player prefs those
 * toggles write, the localized labels that follow them, the saved choices read back at start and
 * the timing of the subtitle queue. Expected texts are the French and English values of the keys
 * "Language" and "Language_Menu_Label" and of the subtitles label.
 */
using UnityEngine;
using Xunit;

/// J16 options (language and subtitles, saved), J17 subtitles.
public class OptionsTests
{
	ChangeLanguageOption language;
	ChangeSubtitlesOption subtitles;
	UILabel languageLabel, subtitlesLabel, title, subtitle;

	// The options panel (language and subtitles buttons, a localized title) and the subtitle
	// manager with its hidden label, added to the scene.
	void Options()
	{
		GameObject _root = new GameObject("Options");
		_root.SetActive(false);
		language = Level.Child(_root, "Language").AddComponent<ChangeLanguageOption>();
		languageLabel = Level.Child(language.gameObject, "Label").AddComponent<UILabel>();
		subtitles = Level.Child(_root, "Subtitles").AddComponent<ChangeSubtitlesOption>();
		subtitlesLabel = Level.Child(subtitles.gameObject, "Label").AddComponent<UILabel>();
		subtitlesLabel.gameObject.AddComponent<UILocalize>();
		title = Level.Child(_root, "Title").AddComponent<UILabel>();
		title.gameObject.AddComponent<UILocalize>().key = "Language_Menu_Label";
		subtitle = Level.Child(Level.Child(_root, "Subtitles"), "Label").AddComponent<UILabel>();
		// The subtitle label starts disabled, so a shown subtitle is seen by the manager enabling
		// it.
		subtitle.enabled = false;
		subtitle.transform.parent.gameObject.AddComponent<SubtitleManager>();
		_root.SetActive(true);
		// One frame lets the components start, read the saved prefs and localize their labels.
		Play.Frames(1);
	}

	[Fact]
	public void LanguageAndSubtitlesToggleAreSavedAndTheLabelsFollow()
	{
		Engine.Clear();
		Options();
		// With prefs cleared by Engine.Clear, the panel starts in French with subtitles on.
		Assert.Equal("Français", languageLabel.text);
		Assert.Equal("Langue", title.text);
		Assert.Equal("Sous-titres : oui", subtitlesLabel.text);
		language.ChangeLanguage();
		Assert.Equal("English", PlayerPrefs.GetString("BALADIN_OPTION_LANGUAGE"));
		Assert.Equal("English", languageLabel.text);
		Assert.Equal("Language", title.text);
		Assert.Equal("Subtitles: yes", subtitlesLabel.text);
		// Turning subtitles off saves 0. A subtitle added afterwards leaves the label disabled.
		subtitles.ChangeSubtitles();
		Assert.Equal(0, PlayerPrefs.GetInt("BALADIN_OPTION_SUBTITLE"));
		Assert.Equal("Subtitles: no", subtitlesLabel.text);
		SubtitleManager.instance.AddSubtitle("Language");
		Assert.False(subtitle.enabled);
	}

	[Fact]
	public void TheSavedChoicesAreReadBackAtStart()
	{
		Engine.Clear();
		PlayerPrefs.SetString("BALADIN_OPTION_LANGUAGE", "English");
		PlayerPrefs.SetInt("BALADIN_OPTION_SUBTITLE", 0);
		Options();
		Assert.Equal("English", Localization.language);
		Assert.Equal("English", languageLabel.text);
		Assert.Equal("Language", title.text);
		Assert.Equal("Subtitles: no", subtitlesLabel.text);
		language.ChangeLanguage();
		Assert.Equal("Français", languageLabel.text);
		// Subtitles were saved off, so this toggle turns them on. Together with the switch back to
		// French, the subtitle then shows the French text for "Language".
		subtitles.ChangeSubtitles();
		SubtitleManager.instance.AddSubtitle("Language");
		Assert.True(subtitle.enabled);
		Assert.Equal("Français", subtitle.text);
	}

	[Fact]
	public void TInPlayShowsTwoSubtitlesOneAfterAnotherThenHides()
	{
		Play.Level();
		Options();
		language.ChangeLanguage();
		// T queues two subtitles in the new language. The first stays between 0.7 s and 0.9 s, the
		// second is still shown at 1.4 s and the label is hidden by 1.6 s.
		Play.Press(KeyCode.T);
		Assert.Equal("Language", subtitle.text);
		Play.Seconds(0.7f);
		Assert.Equal("Language", subtitle.text);
		Play.Seconds(0.2f);
		Assert.Equal("English", subtitle.text);
		Play.Seconds(0.5f);
		Assert.True(subtitle.enabled);
		Play.Seconds(0.2f);
		Assert.False(subtitle.enabled);
	}

	[Fact]
	public void AKeyAddedDuringOneWaitsForItAndOneAddedAfterTheEndStartsAgain()
	{
		Engine.Clear();
		Options();
		SubtitleManager.instance.AddSubtitle("Language");
		Play.Seconds(0.4f);
		// A key added 0.4 s into the first subtitle waits; the first is still shown. The second
		// takes over by 0.9 s, and the label is hidden by 1.6 s.
		SubtitleManager.instance.AddSubtitle("Language_Menu_Label");
		Assert.Equal("Français", subtitle.text);
		Play.Seconds(0.5f);
		Assert.Equal("Langue", subtitle.text);
		Play.Seconds(0.7f);
		Assert.False(subtitle.enabled);
		// A key added after the queue has emptied shows at once.
		SubtitleManager.instance.AddSubtitle("Language");
		Assert.True(subtitle.enabled);
		Assert.Equal("Français", subtitle.text);
	}
}
