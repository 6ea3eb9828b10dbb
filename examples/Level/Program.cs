using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the level, then reads lines `<frames> [Axis=value] [Button] [Key]...` from
/// standard input, holds that input for that many frames, and prints the hero's state.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Level _level = Level.Build().Activate();
		List<string> _axes = new List<string>(), _buttons = new List<string>();
		List<KeyCode> _keys = new List<KeyCode>();
		string _line;
		while ((_line = Console.ReadLine()) != null)
		{
			string[] _words = _line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			int _frames;
			if (_words.Length == 0 || !int.TryParse(_words[0], out _frames))
				continue;
			_axes.ForEach(a => Input.SetAxis(a, 0));
			_buttons.ForEach(b => Input.SetButton(b, false));
			_keys.ForEach(k => Input.SetKey(k, false));
			_axes.Clear();
			_buttons.Clear();
			_keys.Clear();
			KeyCode _key;
			foreach (string _word in _words.Skip(1))
			{
				string[] _pair = _word.Split('=');
				if (_pair.Length == 2)
				{
					Input.SetAxis(_pair[0], float.Parse(_pair[1], CultureInfo.InvariantCulture));
					_axes.Add(_pair[0]);
				}
				else if (Enum.TryParse(_word, out _key))
				{
					Input.SetKey(_key, true);
					_keys.Add(_key);
				}
				else
				{
					Input.SetButton(_word, true);
					_buttons.Add(_word);
				}
			}
			for (int i = 0; i < _frames; i++)
				Engine.Frame();
			Vector3 _p = _level.hero.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "hero ({0:0.00}, {1:0.00}, {2:0.00}) enemies carried {3} weight {4} enemies alive {5}",
				_p.x, _p.y, _p.z, _level.data.EnemiesNumber, _level.data.weightStep, UnityEngine.Object.FindObjectsOfType<Enemy>().Length));
		}
	}
}
