/*
 * Each time a Player-tagged collider enters this trigger, plays every source in audios in array
 * order.
 */
using UnityEngine;

public class PlaySoundOnPlayer : MonoBehaviour 
{
	public FmodEventAudioSource[] audios;
    
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
            for (int i = 0; i < audios.Length; i++)
            {
                audios[i].Play();
            }
		}
	}
}
