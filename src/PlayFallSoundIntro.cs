/*
 * When a Player-tagged collider enters, plays its woodBreak sound from CharacterData, plus the
 * fall shout when withVoice is set.
 */
using UnityEngine;

public class PlayFallSoundIntro : MonoBehaviour 
{
	public bool withVoice = true;
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
            CharacterData data = other.GetComponent<CharacterData>();

            data.woodBreak.Play();
            if (withVoice)
            {

			    data.fallShout.Play();
            }
		}
	}
}
