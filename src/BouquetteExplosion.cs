/*
 * Removes its game object one second after it starts, because Start runs as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class BouquetteExplosion : MonoBehaviour 
{
	// Use this for initialization
	private IEnumerator Start () 
	{
		float time = 1.0f;
		yield return new WaitForSeconds(time);
		Destroy(this.gameObject);
	}
}
