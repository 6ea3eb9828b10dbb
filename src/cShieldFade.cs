/*
 * While the player stays in this trigger, fades the shield material's _value between from and to.
 * It rises at 1.5 per second when either aiming axis is non-zero and falls otherwise.
 */
using UnityEngine;

public class cShieldFade : MonoBehaviour
{	
	//	Public Properties
	public GameObject   shield;
	public float		from;
	public float        to;

	//	Local Properties
	private float       __alpha;

	//	Monobehaviour Callback
	void Awake()
	{
		__alpha = from;
	}
	void OnEnable()
	{
		
	}
	
	void Start()
	{
		shield.renderer.material.SetFloat("_value", from);
	}
	
	void FixedUpdate()
	{
		
	}

	public void OnTriggerStay(Collider pCollider)
	{
		if(pCollider.CompareTag("Player"))
		{
			// Clamping keeps __alpha between from and to. For example, with from 0 and to 1, full
			// strength takes about 0.67 s.
			if(Input.GetAxis("HorizontalAiming") != 0.0f || Input.GetAxis("VerticalAiming") != 0.0f)
				__alpha = Mathf.Min (__alpha + Time.deltaTime * 1.5f, to);
			else
				__alpha = Mathf.Max (__alpha - Time.deltaTime * 1.5f, from);
			
			shield.renderer.material.SetFloat("_value", __alpha);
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
