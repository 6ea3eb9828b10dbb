using UnityEngine;

public class GraphiqueNightEnd : MonoBehaviour
{	
	//	Public Properties

	//	Local Properties
	private float			__currentDelay;

	//	Public Properties
	public float			delay;

	//	Monobehaviour Callback
	void Awake()
	{
		
	}
	void OnEnable()
	{
		
	}
	
	/// <summary>
	/// The counter starts at zero and Update adds real frame time.
	/// </summary>
	void Start()
	{
		__currentDelay = 0.0f;

	}
	
	void FixedUpdate()
	{

	}

	void Update()
	{
		__currentDelay += Time.deltaTime;

		// Once delay is passed the menu is loaded, and it is requested again every frame until the
		// scene changes.
		if(__currentDelay > delay)
		{
			Application.LoadLevel ("MainMenu_Graphique");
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
