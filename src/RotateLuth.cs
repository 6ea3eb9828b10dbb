/*
 * Plays the luth animation and restarts rotolanSounds through its two methods.
 */
using UnityEngine;

public class RotateLuth : MonoBehaviour 
{
	public Animation luth;

	private void DoRotateLuth()
	{
		luth.Play();
	}

	private void DoRestartSound()
	{
		MenuSound.instance.rotolanSounds.Play();
	}
}
