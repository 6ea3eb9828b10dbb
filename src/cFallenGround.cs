using UnityEngine;

public class cFallenGround : MonoBehaviour {

	public cFade        fadeScript;

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
	
	}


	/// <summary>
	/// Any collider entering the trigger starts the fade; the tag is not checked.
	/// </summary>
	void OnTriggerEnter(Collider pCollider)
	{
		fadeScript.ActiveTexture();
		fadeScript.Fade();
	}
}
