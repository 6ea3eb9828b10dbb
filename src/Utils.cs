using System.Collections.Generic;

/// <summary>
/// Helpers shared by the scripts: dictionaries built from two parallel arrays, and quadratic easing
/// taking the time, start value, change and duration.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Pairs keys and values by index; a key without a value is left out.
	/// </summary>
	public static Dictionary<K, V>	CreateDictionnary<K, V>(K[] keys, V[] values)
	{
		Dictionary<K, V> _dictionary = new Dictionary<K, V>();
		for (int i = 0; i < keys.Length && i < values.Length; i++)
			_dictionary[keys[i]] = values[i];
		return _dictionary;
	}

	public static float	EaseInQuad(float t, float start, float change, float duration)
	{
		t /= duration;
		return change * t * t + start;
	}

	public static float	EaseInOutQuad(float t, float start, float change, float duration)
	{
		t /= duration / 2;
		if (t < 1)
			return change / 2 * t * t + start;
		t--;
		return -change / 2 * (t * (t - 2) - 1) + start;
	}
}
