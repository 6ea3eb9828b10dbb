/*
 * Flame hazard that kills the player, destroys Enemy-tagged objects, and destroys itself when
 * touching a Lustre. The Start coroutine keeps it lit if alterning is false. Otherwise it waits
 * firstDelay, then cycles through flame for flameTime, off for waitTime and warning for
 * warningTime. Before lighting and before the warning, it looks for a Lustre above it. The
 * collider is on only while flames show, so trigger contact happens only then.
 */
using UnityEngine;
using System.Collections;

public class FlameThrower : MonoBehaviour
{
	[SerializeField]
	bool alterning;
	[SerializeField]
	float waitTime;
	[SerializeField]
	float flameTime;
	[SerializeField]
	float firstDelay;
	[SerializeField]
	float warningTime;
	[SerializeField]
	GameObject warning;
	[SerializeField]
	GameObject off;
	[SerializeField]
	GameObject on;

	[SerializeField]
	private FmodEventAudioSource sound;

	public float forceMoveDuration = 0.02f;
	public float velocity = 2f;

	private Transform mTransform;

	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
		{
			CharacterController player = other.GetComponent<CharacterController>();
			// Players whose top is below a quarter of the collider's height under the pivot are
			// spared; with height 4 and pivot y 10, a top below 9 is safe.
			if (player.bounds.max.y < mTransform.position.y - collider.bounds.size.y / 4f) { return; }
			WeightManager wm = other.GetComponent<WeightManager>();
			CharacterData cd = other.GetComponent<CharacterData>();
			Character c = other.GetComponent<Character>();
			int direction = (int)Mathf.Sign(player.velocity.x);
			wm.ProtoDie(false);
		}
		else if (other.tag == "Enemy")
		{
			Destroy(other.gameObject);
		}

		// Checked apart from the Player/Enemy chain, so a Lustre touching the flame destroys this
		// object.
		if (other.tag == "Lustre")
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Pushes the controller velocity × direction units along x at each physics step until
	/// forceMoveDuration has elapsed, then gives control back. With the defaults 0.02 and 2, and a
	/// fixed step of 0.02, it makes one move of 2 units.
	/// </summary>
	IEnumerator ForceMove(CharacterController cc, int direction, Character c)
	{
		float _t = 0f;
		while (_t < forceMoveDuration)
		{
			yield return new WaitForFixedUpdate();
			// The controller may be destroyed during the wait, so each move checks it first.
			if (cc != null)
				cc.Move(Vector3.right * velocity * direction);
			_t += Time.fixedDeltaTime;
		}
		c.canMove = true;
	}

	IEnumerator Start()
	{
		mTransform = GetComponent<Transform>();
		off.SetActive(false);
		on.SetActive(true);
		sound.Play();
		warning.SetActive(false);
		// Non-alternating flames stay lit with the sound playing, and the coroutine ends here.
		if (!alterning)
		{
			yield return null;
			yield break;
		}

		//WAIT BETWEEN EACH ON/OFF
		on.SetActive(false);
		off.SetActive(true);
		// Unity sends no trigger callbacks to a disabled collider, so OnTriggerStay can't kill
		// while the flame is off.
		collider.enabled = false;
		sound.Stop();
		yield return new WaitForSeconds(firstDelay);

		//LOOPING BEHAVIOR
		while (true)
		{
			//CHECK FOR LUSTRE DESTRUCTION
			foreach (RaycastHit hit in Physics.RaycastAll(mTransform.position, Vector3.up, 3f))
			{
				// A Lustre within 3 units straight above the pivot ends the cycle by destroying
				// the thrower.
				if (hit.collider.tag == "Lustre")
				{
					Destroy(gameObject); yield break;
				}
			}

			//ACTIVATE FLAME
			on.SetActive(true);
			off.SetActive(false);
			collider.enabled = true;
			sound.Play();
			yield return new WaitForSeconds(flameTime);

			//DESACTIVATE FLAME
			on.SetActive(false);
			off.SetActive(on);
			collider.enabled = false;
			sound.Stop();
			yield return new WaitForSeconds(waitTime);

			//CHECK FOR LUSTRE DESTRUCTION
			foreach (RaycastHit hit in Physics.RaycastAll(mTransform.position, Vector3.up, 3f))
			{
				if (hit.collider.tag == "Lustre")
				{
					Destroy(gameObject); yield break;
				}
			}

			//WARNING TIMER
			warning.SetActive(true);
			off.SetActive(false);
			yield return new WaitForSeconds(warningTime);
			warning.SetActive(false);
		}
	}
}
