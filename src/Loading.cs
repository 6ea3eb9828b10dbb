/*
 * Process switches rendering from the old camera to this object's first child. It also hides
 * transitionObject and then starts the level load through loadLvlScript.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{	
	//	Public Properties
	public Camera	oldCamera;
	public GameObject transitionObject;

	public NewLevelLoad loadLvlScript;
	
	//	Monobehaviour Callback
	void Awake()
	{
		
	}
	void OnEnable()
	{
		
	}
	void Start()
	{
		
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
	public void Process()
	{
		oldCamera.gameObject.SetActive(false);
		transitionObject.gameObject.SetActive (false);
		// Assumes this object has at least one child.
		transform.GetChild(0).gameObject.SetActive(true);
		loadLvlScript.LoadLvl();
	}
	
	//	Local Functions
}
