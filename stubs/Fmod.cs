// Stand-in for the FMOD sound library's Unity source component (FmodEventAudioSource, FmodEvent):
// keeps its event, volume, named parameter values and whether it plays; no audio output.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FmodEvent
{
	public string name;

	public FmodEvent() { }
	public FmodEvent(string pName) { name = pName; }

	public override string ToString() { return name; }
}

public class FmodEventAudioSource : MonoBehaviour
{
	public FmodEvent sourceEvent;
	public bool playOnAwake = true;
	public float volume = 100f;

	readonly Dictionary<string, float> __parameters = new Dictionary<string, float>();
	bool __playing;
	int __playCount;

	public bool isPlaying { get { return __playing; } }
	// How many times Play was called since this source was made.
	public int playCount { get { return __playCount; } }

	void Awake()
	{
		// A copy made by Instantiate starts silent, as a new source does.
		__playing = false;
		__playCount = 0;
	}

	void Start()
	{
		if (playOnAwake)
			Play();
	}

	public void Play()
	{
		__playing = true;
		__playCount++;
	}

	public void Stop() { __playing = false; }

	public void SetVolume(float pVolume) { volume = pVolume; }

	public void SetSourceEvent(FmodEvent pEvent) { sourceEvent = pEvent; }

	public FmodEvent getSource() { return sourceEvent; }

	public void SetParameterValue(string pName, float pValue) { __parameters[pName] = pValue; }

	// The last value set for the parameter; 0 when it was never set.
	public float GetParameterValue(string pName)
	{
		float _value;
		return __parameters.TryGetValue(pName, out _value) ? _value : 0f;
	}
}
