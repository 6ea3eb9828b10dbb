using UnityEngine;

public class GameSettings : MonoBehaviour 
{
	public bool		showCursor;

	// Use this for initialization
	void Start () 
	{
		// Sets cursor visibility for the scene once at start.
		Screen.showCursor = showCursor;
	}
}
