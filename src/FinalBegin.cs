/*
 * Opens the scene by locking the player's movement and jumping, starting the fade and pushing the
 * character left each physics step. The first collider to enter this trigger ends the push, sets
 * canMove back to true, activates collider and hides the fade texture.
 */
using UnityEngine;

public class FinalBegin : MonoBehaviour
{	
	//	Public Properties
	public GameObject   collider;

	//	Local Properties
	private cFade		__fadeScript;

	private Character   __characterScript;
	private bool		__isInTransition;

	//	Monobehaviour Callback
	void Awake()
	{
		
	}
	void OnEnable()
	{
		
	}
	
	void Start()
	{
		__fadeScript = GetComponent <cFade>();
		__characterScript = GameObject.FindGameObjectWithTag ("Player").GetComponent <Character>();
		__characterScript.canMove = false;
		__characterScript.canJump = false;
		__isInTransition = true;
		__fadeScript.Fade();
	}
	
	void FixedUpdate()
	{
		if(__isInTransition)
		{
			// The offset is per physics step: with maxSpeed[0] of 10 and a 0.02 s step, the
			// character moves 0.1 units left.
			__characterScript.ApplyOtherMovement (new Vector3 (-__characterScript.maxSpeed[0] * 0.5f * Time.deltaTime, 0.0f, 0.0f));
		}
	}

	/// <summary>
	/// There is no tag check here, so any collider ends the transition.
	/// </summary>
	void OnTriggerEnter(Collider pCollider)
	{
		__isInTransition = false;
		__characterScript.canMove = true;
		collider.SetActive (true);
		__fadeScript.DeactiveTexture ();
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
