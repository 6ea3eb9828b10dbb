// Stand-in for the NGUI user-interface package (UIRoot, UIWidget, UILabel, UILocalize, Localization,
// NGUITools, TweenAlpha, TweenColor, UIKeyNavigation): labels keep their text and widgets their
// colour, the text table is the game's Localization.csv, tweens run in Update; no drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class UIRoot : MonoBehaviour { }

public class UIKeyNavigation : MonoBehaviour { }

// What the colour and alpha tweens on the same object change.
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

// Sets the UILabel on its object to the text of its key, at Start, at each OnEnable and whenever
// Localization.language is set.
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { Localize(); }
	void Start() { Localize(); }

	public void Localize()
	{
		if (string.IsNullOrEmpty(key))
			return;
		UILabel _label = GetComponent<UILabel>();
		if (_label != null)
			_label.text = Localization.Get(key);
	}
}

// The game's text table: Localization.csv next to the assemblies, a header "KEY,<language>,..."
// then one line per key with one column per language, separated by commas. Loaded once, on first use.
public static class Localization
{
	static List<string> __languages;
	static Dictionary<string, string[]> __table;
	static string __language;

	// The first language of the table until one is set.
	public static string language
	{
		get
		{
			__Load();
			if (__language != null)
				return __language;
			return __languages.Count > 0 ? __languages[0] : "";
		}
		set
		{
			__Load();
			__language = value;
			foreach (UILocalize _localize in UnityEngine.Object.FindObjectsOfType<UILocalize>())
				if (_localize.enabled)
					_localize.Localize();
		}
	}

	// The key's text in the current language (a language the table lacks reads the first column);
	// the key itself when the table has no text for it.
	public static string Get(string key)
	{
		__Load();
		string[] _row;
		if (key == null || !__table.TryGetValue(key, out _row))
			return key;
		int _column = __languages.IndexOf(language);
		if (_column < 0)
			_column = 0;
		return _column < _row.Length && _row[_column] != null ? _row[_column] : key;
	}

	internal static void __Reset()
	{
		__languages = null;
		__table = null;
		__language = null;
	}

	static void __Load()
	{
		if (__table != null)
			return;
		__languages = new List<string>();
		__table = new Dictionary<string, string[]>();
		string _path = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
		if (!File.Exists(_path))
		{
			Debug.LogError("Localization: no text table at " + _path + ".");
			return;
		}
		string[] _lines = File.ReadAllLines(_path, Encoding.UTF8);
		if (_lines.Length == 0)
			return;
		string[] _header = _lines[0].Split(',');
		for (int i = 1; i < _header.Length; i++)
			__languages.Add(_header[i].Trim());
		for (int r = 1; r < _lines.Length; r++)
		{
			string[] _row = _lines[r].Split(',');
			if (_row[0].Trim().Length == 0)
				continue;
			string[] _texts = new string[__languages.Count];
			for (int c = 0; c < _texts.Length; c++)
				_texts[c] = c + 1 < _row.Length ? _row[c + 1] : null;
			__table[_row[0].Trim()] = _texts;
		}
	}
}

public static class NGUITools
{
	// A copy of the prefab placed under the parent, with its local pose reset and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject _child = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (_child != null && parent != null)
		{
			Transform _t = _child.transform;
			_t.parent = parent.transform;
			_t.localPosition = Vector3.zero;
			_t.localRotation = Quaternion.identity;
			_t.localScale = Vector3.one;
			_child.layer = parent.layer;
		}
		return _child;
	}
}

// Runs from its start to its end over duration seconds once it is enabled (after delay seconds),
// then disables itself. Enabling it again after it finished starts it over; ResetToBeginning puts
// it back at its start. With ignoreTimeScale (the default) it runs on the frame time, so it also
// runs while the game is paused; otherwise on Time.deltaTime.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public bool ignoreTimeScale = true;

	float __factor;
	float __waited;

	// How far the tween has gone, from 0 at its start to 1 at its end.
	public float tweenFactor { get { return __factor; } }

	protected abstract void OnUpdate(float pFactor);

	void OnEnable()
	{
		if (__factor >= 1f)
		{
			__factor = 0f;
			__waited = 0f;
		}
	}

	void Update()
	{
		float _delta = ignoreTimeScale ? Engine.frameTime : Time.deltaTime;
		if (__waited < delay)
		{
			__waited += _delta;
			if (__waited <= delay)
				return;
			_delta = __waited - delay;
		}
		__factor = duration > 0f ? Mathf.Clamp01(__factor + _delta / duration) : 1f;
		OnUpdate(__factor);
		if (__factor >= 1f)
			enabled = false;
	}

	public void ResetToBeginning()
	{
		__factor = 0f;
		__waited = 0f;
		OnUpdate(0f);
	}

	public void Play() { enabled = true; }
}

// Changes its value, and the alpha of the widget on its object when there is one.
public class TweenAlpha : UITweener
{
	public float from = 0f;
	public float to = 1f;
	public float value = 1f;

	protected override void OnUpdate(float pFactor)
	{
		value = Mathf.Lerp(from, to, pFactor);
		UIWidget _widget = GetComponent<UIWidget>();
		if (_widget != null)
			_widget.alpha = value;
	}
}

// Changes its value, and the colour of the widget on its object when there is one.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	public Color value = Color.white;

	protected override void OnUpdate(float pFactor)
	{
		value = new Color(Mathf.Lerp(from.r, to.r, pFactor), Mathf.Lerp(from.g, to.g, pFactor),
			Mathf.Lerp(from.b, to.b, pFactor), Mathf.Lerp(from.a, to.a, pFactor));
		UIWidget _widget = GetComponent<UIWidget>();
		if (_widget != null)
			_widget.color = value;
	}
}
