/*
 * Opens the level by locking movement (jumping is left as it was), starting the fade and pushing
 * the character right at half of maxSpeed[0] each physics step. The first collider of any kind to
 * enter this trigger ends the push, restores movement, activates collider and hides the fade
 * texture.
 */
using UnityEngine;

public class LD2Begin : MonoBehaviour
{	
	//	Public Properties
	public GameObject   collider;

	//	Local Properties
	private cFade		__fadeScript;
	
	private Character	__characterScript;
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
		__isInTransition = true;
		__characterScript.canMove = false;
		__fadeScript.Fade();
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
