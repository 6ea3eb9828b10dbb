/*
 * Stores a respawn point in the player's CharacterData on entry, then plays a sound unless silent
 * and runs a one-second light-up effect. The effect ramps the light material's _Activation value
 * from -1 to 1.
 */
using UnityEngine;
using System.Collections;

public class CheckPoint : MonoBehaviour
{
	[SerializeField]
	private bool silent;
	[SerializeField]
	private Transform respawnPos;
	[SerializeField]
	private FmodEventAudioSource sound;
	[SerializeField]
	private Renderer lightRenderer;
	[SerializeField]
	private ParticleSystem lightningEffect;

	void Start()
	{
		// The light starts fully off, at the same -1 that LightOn ramps up from.
		lightRenderer.material.SetFloat("_Activation", -1f);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			CharacterData data = other.GetComponent<CharacterData>();
			// Re-entering the checkpoint that is already current returns here, so the sound and
			// light don't replay.
			if (data.Checkpoint == respawnPos.position)
				return;

			data.Checkpoint = respawnPos.position;

			if (!silent)
			{
				sound.Play();
			}
			StartCoroutine(LightOn());

		}
	}

	IEnumerator LightOn()
	{
		lightningEffect.Play();

		float _t = 0f;

		while (_t < 1f)
		{
			_t += Time.deltaTime;
			// Clamping makes the last frame write exactly 1, so the loop ends on the fully lit
			// value.
			if (_t > 1f) _t = 1f;

			lightRenderer.material.SetFloat("_Activation",Mathf.Lerp(-1f,1f,_t/1f));

			yield return null;
		}
	}
}
