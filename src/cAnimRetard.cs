/*
 * Hides a target object at Start, then activates it once after more than `delay` seconds of
 * accumulated frame time.
 */
using UnityEngine;

public class cAnimRetard : MonoBehaviour {
	
	public	GameObject 	gameObjectToDeactive;
	public	float		delay;
	private float 		__currentDelay;
	private	bool		__alreadyActivate;
	
	void 					Awake	()
	{
	}
	
	void 					OnEnable()
	{
	}
	
	// Use this for initialization
	void 					Start	()
	{	
		__currentDelay = 0.0f;
		gameObjectToDeactive.SetActive(false);
		__alreadyActivate = false;
	}
	
	void 					FixedUpdate()
	{
	}
	
	// Update is called once per frame
	void 					Update		()
	{
		__currentDelay += Time.deltaTime;
		if(__currentDelay > delay && !__alreadyActivate)
		{
			gameObjectToDeactive.SetActive(true);
			// The flag keeps the activation to one time, even though the timer keeps running.
			__alreadyActivate = true;
		}
	}
	
	void 					LateUpdate	()
	{
	}
	
	void 					OnDisable	()
	{
	}
}
