/*
 * Queues localized subtitles and shows them one at a time in its first child's UILabel, each for
 * 0.1 seconds per character. The label is hidden when the queue empties, and access goes through a
 * lazily found static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SubtitleManager : MonoBehaviour 
{
	private static SubtitleManager _instance;
	public static SubtitleManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SubtitleManager>();
			}
			return _instance;
		}
	}
	
	private Queue<string>	texts;

	private UILabel			subtitleLabel;

	private float			timeByChar = 0.1f;
	
	
	private void Awake()
	{
		subtitleLabel = transform.GetChild(0).GetComponent<UILabel>();
		texts = new Queue<string>();
	}
	
	public void	AddSubtitle(string key)
	{
		// Only an explicit stored 0 disables subtitles; a missing key means they stay on.
		if (PlayerPrefs.HasKey("BALADIN_OPTION_SUBTITLE") && PlayerPrefs.GetInt("BALADIN_OPTION_SUBTITLE") == 0)
		{
			return;
		}
		texts.Enqueue(key);
		
		// The label's enabled state serves as the running flag, so a key added during playback
		// joins the current loop.
		if (!subtitleLabel.enabled)
		{
			StartCoroutine(playSubtitle());
		}
	}
	
	private IEnumerator playSubtitle()
	{
		do
		{
			subtitleLabel.enabled = true;
			string key = texts.Dequeue();
			string text = Localization.Get(key);
			subtitleLabel.text = text;
			
			yield return new WaitForSeconds(text.Length * timeByChar);
		} while (texts.Count > 0);
		subtitleLabel.enabled = false;
	}
}
