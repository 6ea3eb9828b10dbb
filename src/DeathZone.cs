/*
 * Kills the player through WeightManager.ProtoDie(false) when they enter.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			WeightManager wm = other.GetComponent<WeightManager>();
			wm.ProtoDie(false);
		}

	}
}
