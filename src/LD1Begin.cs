/*
 * Stages the level's opening fall. At Start the player is frozen, the fade begins and the fall
 * animation is held still. After delayBeforeStartAnimation seconds the animation resumes, the fade
 * texture turns off and the fall shout plays. Five seconds later, movement and jumping return, and
 * two flags keep each stage to a single run.
 */
using UnityEngine;

public class LD1Begin : MonoBehaviour
{	
	//	Local Properties
	private cFade			__fadeScript;

	private Character		__characterScript;
	private Animator		__playerAnimator;

	private float			__currentDelayBeforeStartAnimation;
	private bool			__endAnimation;
	private bool			__endFade;

	//	Public Properties
	public float delayBeforeStartAnimation;

	//	Monobehaviour Callback
	void Awake()
	{

	}
	void OnEnable()
	{
		
	}
	
	void Start()
	{
		__characterScript = GameObject.FindGameObjectWithTag ("Player").GetComponent <Character>();
		__fadeScript		= GetComponent <cFade>();
		__playerAnimator	= __characterScript.GetComponentInChildren <Animator>();
		__currentDelayBeforeStartAnimation = 0.0f;

		__characterScript.canMove = false;
		__characterScript.canJump = false;

		__fadeScript.Fade();

		__playerAnimator.Play("fall");	
		// Speed 0 holds the first frame of fall until Update sets it back to 1.
		__playerAnimator.speed = 0.0f;

		__endAnimation = false;
		__endFade = false;
	}
	
	void FixedUpdate()
	{
		
	}
	
	void Update()
	{
		__currentDelayBeforeStartAnimation += Time.deltaTime;
		
		if(__currentDelayBeforeStartAnimation >= delayBeforeStartAnimation && !__endFade)
		{
			__playerAnimator.speed = 1.0f;

			__fadeScript.DeactiveTexture();
			
			GameObject.FindGameObjectWithTag ("Player").GetComponent<CharacterData>().fallShout.Play();
			__endFade = true;
		}

		// For example, with a delay of 2, control returns once 7 seconds have accumulated.
		if(__currentDelayBeforeStartAnimation >= delayBeforeStartAnimation + 5.0f && !__endAnimation)
		{
			__characterScript.canMove = true;
			__characterScript.canJump = true;
			__endAnimation = true;
		}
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
