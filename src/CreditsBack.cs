/*
 * Calls pointChange.Change on every frame the Cancel axis reads exactly 1.
 */
using UnityEngine;

public class CreditsBack : MonoBehaviour 
{
	public CameraPointChange pointChange;

	
	void Update () 
	{
		if (Input.GetAxis("Cancel") == 1)
		{
			pointChange.Change();
		}
	}
}
