/*
 * Destroys its own GameObject when GuitarDestroy is called.
 */
using UnityEngine;

public class GuitarTargets : MonoBehaviour {

	public void GuitarDestroy()
	{
		Destroy(gameObject);
	}
}
