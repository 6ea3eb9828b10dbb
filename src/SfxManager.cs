/*
 * Holds shared FMOD sound sources behind a static Instance that is resolved on first use.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour {
	
	private static SfxManager _instance;
	
	public FmodEventAudioSource woodenFlorWalk;
	
	public FmodEventAudioSource wallImpact;
	
	public FmodEventAudioSource rope;
	
	public FmodEventAudioSource bounce;
	
	public FmodEventAudioSource bouceBreak;
	
	public FmodEventAudioSource fire;
	
	public FmodEventAudioSource pressure;
	
	public FmodEventAudioSource ropeCut;
	
	public FmodEventAudioSource lustreFall;

	public FmodEventAudioSource landSlide;

	public FmodEventAudioSource woodBreak;
	
	public static SfxManager Instance
	{
		get
		{
			// If the scene has no SfxManager, one is added to a new _SfxManager object. The getter
			// therefore does not return null, but the new component's sound fields start
			// unassigned.
			if(_instance == null)
			{
				_instance = FindObjectOfType<SfxManager>();
				if( _instance == null )
				{
					GameObject go = new GameObject("_SfxManager");
					_instance = go.AddComponent<SfxManager>();
				}
			}
			return _instance;
		}
	}
	
}
