/*
 * Counts souls fed into a door and opens it once the count reaches soulsNeeded. Opening shows
 * particles, hides the blocking object, plays the open animation and sound, shakes the camera and
 * notifies an optional PostSoulDoorAction. While an AlphaEnemy is inside the trigger it holds a
 * reference to this door. A gauge shader value rises smoothly toward the fed fraction.
 */
using UnityEngine;
using System.Collections;


public class DeathDoor : MonoBehaviour {
	[SerializeField]
	bool activeOnReset = true;

	[SerializeField]
	GameObject particles;
	[SerializeField]
	int soulsNeeded;
	[SerializeField]
	GameObject door;
	[SerializeField]
	bool playSound;
	[SerializeField]
	Animation DoorAnim;

	[SerializeField]
	private Renderer gaugeLevelRenderer;
	private Material gaugeLevel;
	[SerializeField]
	private float offset;

	[SerializeField]
	PostSoulDoorAction notifTarget;

	[SerializeField]
	private FmodEventAudioSource openSound;
	[SerializeField]
	private FmodEventAudioSource closeSound;
	[SerializeField]
	private FmodEventAudioSource getSoul;
	[SerializeField]
	private FmodEventAudioSource getLastSoul;

	public Transform soulDestination;

	int souls = 0;

	/// <summary>
	/// True once souls reaches soulsNeeded; with soulsNeeded at 0 it is true from the start.
	/// </summary>
	public bool Fed {
		get { return souls >= soulsNeeded; }
	}

	private float currentGaugeValue;

	void Start()
	{
		// Renderer.material returns this renderer's own material instance, so gauge changes affect
		// only this door.
		gaugeLevel = gaugeLevelRenderer.material;
		// The gauge starts at offset, the same base that TweenValue adds to every value it writes.
		gaugeLevel.SetFloat("_soulLevel", offset);
	}

	public void Reset()
	{
		this.gameObject.SetActive(activeOnReset);
	}

	void OnTriggerEnter(Collider other)
	{
		AlphaEnemy enemy = other.GetComponent<AlphaEnemy>();
		if(enemy != null)
		{
			// Points the enemy at this door while it is inside the trigger; OnTriggerExit clears
			// it.
			enemy.deathDoor = this;
		}

		if (other.tag == "Player")
		{
			// Entering an unfed door raises the "musique" parameter; the last soul in Feed sets it
			// back to 0.
			if (!Fed)
				EnemyManager.Instance.music.SetParameterValue("musique", 100f);
			
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		AlphaEnemy enemy = other.GetComponent<AlphaEnemy>();
		if(enemy != null)
			enemy.deathDoor = null;
	}

	public void Feed()
	{
		souls ++;
		// One tween at a time, so the gauge keeps its 0.2 per second however fast souls come.
		StopCoroutine("TweenValue");
		StartCoroutine("TweenValue");
		

		// Equality means only the soul that reaches the exact count opens the door; later feeds
		// fall to the else branch and play getSoul.
		if (souls == soulsNeeded)
		{
			EnemyManager.Instance.music.SetParameterValue("musique", 0f);
			getLastSoul.Play();
			if (playSound)
			{
				FindObjectOfType<CharacterData>().speechs[3].Play();
			}

			particles.SetActive(true);
			door.SetActive(false);
			DoorAnim.Play("open");
			openSound.Play();
			Camera.main.GetComponent<ScreenShake>().AddShake(1f);
			if(notifTarget != null)
			{
				notifTarget.PostSoulDoorNotif();
			}
		}
		else
		{
			getSoul.Play();
		}
	}

	IEnumerator TweenValue()
	{
		// Target is souls / (soulsNeeded + offset); with 3 needed, offset 0.5 and 2 souls it is 2
		// / 3.5 ≈ 0.571. The clamp below makes the value land exactly on the target, which ends
		// the loop.
		while (currentGaugeValue != souls / (soulsNeeded + offset))
		{
			currentGaugeValue += 0.2f * Time.deltaTime;
			if (currentGaugeValue > souls / (soulsNeeded + offset))
				currentGaugeValue = souls / (soulsNeeded + offset);
			gaugeLevel.SetFloat("_soulLevel", offset + currentGaugeValue);
			yield return null;
		}
	}
}
