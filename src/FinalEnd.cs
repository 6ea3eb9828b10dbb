using UnityEngine;

/// <summary>
/// Starts the fade on request; needs a cFade on the same object.
/// </summary>
public class FinalEnd : MonoBehaviour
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
		// The texture is enabled before the fade so there is something to fade.
		__fadeScript.ActiveTexture();
		__fadeScript.Fade ();
    }

    //	Local Functions
}
