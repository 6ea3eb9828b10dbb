// Stand-in for the iTween tweening library (iTween, iTweenPath): MoveTo walks an object along a
// path's points at constant speed over the given time, ending exactly on the last point; an
// iTweenPath holds a path's nodes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One move under way: added to the moving object by MoveTo, it moves it in Update and removes
// itself at the end.
public class iTween : MonoBehaviour
{
	Vector3[] __points;
	Vector3 __end;
	float __time;
	float __elapsed;
	bool __stopped;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable _hash = new Hashtable();
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash needs key and value pairs; got an odd number of arguments.");
			return _hash;
		}
		for (int i = 0; i < args.Length; i += 2)
			_hash[args[i]] = args[i + 1];
		return _hash;
	}

	// Keys: "path" (Vector3[]), "time" (seconds, 1 when absent), "easetype" (only "linear" is
	// supported; any other is run as linear). The move starts from where the object stands, then
	// goes through each point of the path. A new move replaces any move the object had.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3[] _path = __Arg(args, "path") as Vector3[];
		if (_path == null || _path.Length == 0)
		{
			Debug.LogError("iTween.MoveTo on " + target.name + " needs a non-empty \"path\".");
			return;
		}
		object _ease = __Arg(args, "easetype");
		if (_ease != null && !string.Equals(_ease.ToString(), "linear", StringComparison.OrdinalIgnoreCase))
			Debug.LogError("iTween stand-in: easetype " + _ease + " is run as linear.");
		object _time = __Arg(args, "time");

		Stop(target);
		List<Vector3> _points = new List<Vector3> { target.transform.position };
		foreach (Vector3 _p in _path)
			if (_p != _points[_points.Count - 1])
				_points.Add(_p);

		iTween _tween = target.AddComponent<iTween>();
		_tween.__points = _points.ToArray();
		_tween.__end = _path[_path.Length - 1];
		_tween.__time = _time == null ? 1f : Convert.ToSingle(_time);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween _tween in target.GetComponents<iTween>())
			_tween.__End();
	}

	static object __Arg(Hashtable pArgs, string pKey)
	{
		foreach (DictionaryEntry _e in pArgs)
			if (_e.Key is string && string.Equals((string)_e.Key, pKey, StringComparison.OrdinalIgnoreCase))
				return _e.Value;
		return null;
	}

	void __End()
	{
		if (__stopped)
			return;
		__stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (__stopped || __points == null)
			return;
		__elapsed += Time.deltaTime;
		if (__elapsed >= __time)
		{
			transform.position = __end;
			__End();
			return;
		}
		transform.position = __PointAt(__elapsed / __time);
	}

	// The point at the given fraction of the polyline's length.
	Vector3 __PointAt(float pFraction)
	{
		float _length = 0f;
		for (int i = 1; i < __points.Length; i++)
			_length += Vector3.Distance(__points[i - 1], __points[i]);
		float _left = _length * pFraction;
		for (int i = 1; i < __points.Length; i++)
		{
			float _segment = Vector3.Distance(__points[i - 1], __points[i]);
			if (_segment > 0f && _left <= _segment)
				return __points[i - 1] + (__points[i] - __points[i - 1]) * (_left / _segment);
			_left -= _segment;
		}
		return __points[__points.Length - 1];
	}
}

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
