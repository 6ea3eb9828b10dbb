/*
 * The first time a Player-tagged collider enters, plays the player's speech at index speechNumber.
 * Later entries do nothing.
 */
using UnityEngine;

public class StartSpeech : MonoBehaviour
{
	public int speechNumber;

	private bool triggered;

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && !triggered)
		{
			triggered = true;
			other.GetComponent<CharacterData>().speechs[speechNumber].Play();
		}
	}
}
