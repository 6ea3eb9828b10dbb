/*
 * Ends the level when a Player-tagged collider enters this trigger. Controls are locked, the fade
 * texture is shown and faded, and from then on each physics step pushes the character right at
 * half of its maxSpeed[0].
 */
using UnityEngine;

public class LD1End : MonoBehaviour
{	
	//	Local Properties
	private cFade			__fadeScript;

	private Character		__characterScript;

	private bool			__isInTransition;

	//	Monobehaviour Callback
	void Awake()
	{
		__isInTransition = false;
	}
	void OnEnable()
	{
		
	}
	
	void Start()
	{
		__characterScript   = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
		__fadeScript		= GetComponent <cFade>();
	}
	
	void FixedUpdate()
	{
		if(__isInTransition)
		{
			__characterScript.ApplyOtherMovement (new Vector3 (__characterScript.maxSpeed[0] * 0.5f * Time.deltaTime, 0.0f, 0.0f));
		}
	}

	void OnTriggerEnter(Collider pCollider)
	{
		// Only the Player tag starts the transition. Nothing in this class sets the flag back, so
		// the push continues on every later step.
		if(pCollider.tag == "Player")
		{
			__isInTransition = true;
			__characterScript.canMove = false;
			__characterScript.canJump = false;
			
			__fadeScript.ActiveTexture();
			__fadeScript.Fade ();
		}
	}

	void OnTriggerExit(Collider pCollider)
	{
		
	}

	void Update()
	{
		
	}
	
	void LateUpdate()
	{
		
	}
	
	
	void OnDisable()
	{
		
	}
	
	//	Public Interface
	
	//	Local Functions
}
