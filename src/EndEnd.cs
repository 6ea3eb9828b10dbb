/*
 * Each frame, checks whether the Jump button was pressed. On that frame it asks the NewLevelLoad
 * component on this same object to start loading its level.
 */
using UnityEngine;

public class EndEnd : MonoBehaviour
{	
	//	Local Properties
	private NewLevelLoad    __levelLoadScript;

	//	Monobehaviour Callback
	void Awake()
	{

	}
	void OnEnable()
	{

	}
	
	void Start()
	{
		__levelLoadScript    = GetComponent <NewLevelLoad>();
	}

	void FixedUpdate()
	{

	}

	void Update()
	{
		if(Input.GetButtonDown("Jump"))
		{
			__levelLoadScript.LoadLvl();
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
