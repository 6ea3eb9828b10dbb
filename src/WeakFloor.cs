/*
 * A breakable floor driven by flags. OnTriggerStay sets warning or destroying, and FixedUpdate
 * clears both, so they hold only while something stays inside. The Start coroutine reads them each
 * frame to play or stop the rumble animations and sound, and calls Destroy after destroyingTime of
 * accumulated destroying. Destruction shakes the camera, disables the bridge roots and collider,
 * and launches the shatters before everything is removed three seconds later.
 */
using UnityEngine;
using System.Collections;

public class WeakFloor : MonoBehaviour 
{
	public Transform shatters;
	public int numberOfEnemysToFall = 4;
	public float immediateDestroyVelocity = 5;
	[SerializeField] private float destroyingTime = 0.3f;

	[SerializeField] private FmodEventAudioSource breakSound;
	[SerializeField] private GameObject[] bridgeRoots;
	[SerializeField] private FmodEventAudioSource rumbleSound;

	private bool exploded;
	private bool destroying;
	private bool warning;

	private Animation[] animations;

	public void Destroy()
	{
		StartCoroutine(Destruction());
	}

	private IEnumerator Destruction()
	{
		Camera.main.GetComponent<ScreenShake>().AddShake(0.4f);

		breakSound.Play();

		exploded = true;
		Vector3 explosionPosition = transform.position;
		explosionPosition.y++;

		for(int i = 0; i < bridgeRoots.Length; ++i)
		{
			bridgeRoots[i].SetActive(false);
		}

		collider.enabled = false;

		shatters.gameObject.SetActive(true);
		for(int i = 0; i < shatters.childCount; ++i)
		{
			shatters.GetChild(i).rigidbody.useGravity = true;
			shatters.GetChild(i).rigidbody.isKinematic = false;
			shatters.GetChild(i).rigidbody.AddExplosionForce(80, transform.position + Vector3.up *2 , 10, 0 ); 
		}

		yield return new WaitForSeconds(3.0f);    


		if(shatters != null)
		{
			Destroy (shatters.gameObject);
		}

		Destroy(gameObject);
	}

	void FixedUpdate()
	{
		// FixedUpdate runs before the physics step's trigger callbacks, so the flags survive only
		// when OnTriggerStay sets them again in the same step.
		destroying	= false;
		warning = false;
	}

	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Lustre")
		{
			Destroy();
		}

		if (other.tag == "Player")
		{
			CharacterData data = other.GetComponent<CharacterData>();

			// With the default threshold of 4, a player carrying 4 enemies breaks the floor at
			// once if rising faster than immediateDestroyVelocity, and otherwise starts the timed
			// break. With fewer enemies, the floor only warns.
			if(data.EnemiesNumber >= numberOfEnemysToFall)
			{

				if(data.controller.velocity.y > immediateDestroyVelocity)
				{
					Destroy ();
				}
				else
					destroying = true;
			}
			else
				warning = true;
		}
	}

	private IEnumerator Start()
	{
		// Reads animations[0] below, so at least one child Animation must exist.
		animations = transform.GetComponentsInChildren<Animation>();
		float _t = 0;
		while(true)
		{
			if(destroying)
			{
				if(!warning)
				{

					for (int i = 0; i < animations.Length; ++i)
					{
						animations[i].Play();
					}

					rumbleSound.Play();
					warning = true;
				}

				// _t is never reset, so destroying time adds up across separate stays.
				_t += Time.deltaTime;
				if(_t >= destroyingTime && !exploded) 

					Destroy();
			}
			else
			{
				if(warning)
				{
					if(!animations[0].isPlaying)
					{
						for (int i = 0; i < animations.Length; ++i)
						{
							animations[i].Play();
						}

						rumbleSound.Play();
					}
				}
				else
				{
					if(animations[0].isPlaying)
					{
						for (int i = 0; i < animations.Length; ++i)
						{
							animations[i].Stop();
						}
						rumbleSound.Stop();
					}
				}
			}

			yield return null;
		}
	}
}
