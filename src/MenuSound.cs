/*
 * Holds the menu's FMOD sound sources and exposes them through a static instance that is looked up
 * lazily.
 */
using UnityEngine;

public class MenuSound : MonoBehaviour
{	
	//	Singleton
	private static MenuSound _instance;
	
	//	Local Properties
	public FmodEventAudioSource mouvement;
	public FmodEventAudioSource unselect;
	public FmodEventAudioSource select;
	public FmodEventAudioSource startGame;
	public FmodEventAudioSource startGameAnim;
	public FmodEventAudioSource credits;
	public FmodEventAudioSource rotolanSounds;

	public static MenuSound instance 
	{
		get
		{
			// The first access searches the scene. If no MenuSound is found, the getter logs an
			// error and returns null.
			if(_instance == null)
			{
				_instance = FindObjectOfType<MenuSound>();
				if( _instance == null )
				{
					Debug.LogError("no menusound instance");
				}
			}
			return _instance;
		}
	}
}
