/*
 * Once every entry in enemies has been destroyed, waits five seconds and calls door.Feed three
 * times. alreadyOpen makes this happen only once, and an empty array counts as all dead on the
 * first frame.
 */
using UnityEngine;
using System.Collections;

public class FixUltraCrad : MonoBehaviour
{
	
	public GameObject[] enemies;
	public DeathDoor door;
	private bool alreadyOpen;
	
	private IEnumerator OpenGate()
	{
		yield return new WaitForSeconds(5f);
		door.Feed();
		door.Feed();
		door.Feed();
	}
	
	private void Update()
	{
		bool allDead = true;
		for (int i = 0; i < enemies.Length; i++)
		{
			if (enemies[i] != null)
			{
				allDead = false;
			}
		}
		if (allDead && !alreadyOpen)
		{
			StartCoroutine(OpenGate());
			alreadyOpen = true;
		}
	}
}
