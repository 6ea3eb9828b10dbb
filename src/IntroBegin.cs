/*
 * Starts the fade and locks the player's movement and jumping at Start. Control comes back only
 * when ActivePlayerControl is called.
 */
using UnityEngine;

public class IntroBegin : MonoBehaviour
{	
	//	Local Properties
	private cFade			__fadeScript;

	private Character		__characterScript;

	//	Monobehaviour Callback
	void Awake()
	{

	}
	void OnEnable()
	{
		
	}
	
	void Start()
	{
		__fadeScript		= GetComponent <cFade>();
		__fadeScript.Fade();

		// The scene needs a Player-tagged object that carries a Character component.
		__characterScript = GameObject.FindGameObjectWithTag ("Player").GetComponent <Character>();
		__characterScript.canMove = false;
		__characterScript.canJump = false;

	}
	
	void FixedUpdate()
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
	public void ActivePlayerControl()
	{
		__characterScript.canMove = true;
		__characterScript.canJump = true;
	}

	//	Local Functions
}
