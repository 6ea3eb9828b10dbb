/*
 * When a Player-tagged collider enters this trigger, shows and starts the fade texture and locks
 * movement and jumping. It applies no scripted movement of its own.
 */
using UnityEngine;

public class LD2End : MonoBehaviour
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
		__fadeScript = GetComponent <cFade>();
		__characterScript = GameObject.FindGameObjectWithTag ("Player").GetComponent <Character>();
	}
	
	void FixedUpdate()
	{

	}
	
	void OnTriggerEnter(Collider pCollider)
	{
        // Nothing guards against re-entry, so each Player entry restarts the fade.
        if(pCollider.tag == "Player")
        {
            __fadeScript.ActiveTexture();
            __fadeScript.Fade ();
            __characterScript.canMove = false;
            __characterScript.canJump = false;
        }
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
