using UnityEngine;

public class MenuEnd : MonoBehaviour
{	
	//	Public Properties

	//	Local Properties
	private cFade			__fadeScript;
	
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
	public void StartTransition()
	{
		__fadeScript.ActiveTexture();
		__fadeScript.Fade ();
	}

	//	Local Functions
}
