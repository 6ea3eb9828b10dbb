/*
 * Closes a door behind the player when they enter: the collider turns on, the close animation and
 * sound play, and the camera shakes. A player death reopens the door. After the soul door's
 * notification the room counts as done, so the door no longer closes.
 */
using UnityEngine;

public class DoorTrapThings : PostSoulDoorAction
{
	[SerializeField]
	private GameObject doorCollider;
	[SerializeField]
	private Animation animTarget;
	[SerializeField]
	private FmodEventAudioSource closeSound;

	private bool roomDone;

	void OnEnable()
	{
		// Subscribes while enabled and unsubscribes in OnDisable, so Reset never runs for a
		// disabled trap.
		FindObjectOfType<WeightManager>().DeathEvent += Reset;
	}
    
    void OnDisable()
    {
        FindObjectOfType<WeightManager>().DeathEvent -= Reset;
    }

	void OnTriggerEnter(Collider other)
	{
		// The activeInHierarchy check keeps an already closed door from replaying its animation
		// and shake.
		if (other.CompareTag("Player") && !roomDone && !doorCollider.activeInHierarchy)
		{
			doorCollider.SetActive(true);
			animTarget.Play("close");
			closeSound.Play();
			Camera.main.GetComponent<ScreenShake>().AddShake(2f);
		}
	}

	void Start()
	{
		animTarget.Play("open");
		doorCollider.SetActive(false);
	}

	void Reset()
	{
		doorCollider.SetActive(false);
		animTarget.Play("open");
	}

	public override void PostSoulDoorNotif()
	{
		roomDone = true;
		// Passes the notification on to a StopSpawningAlphas on the same object, if there is one.
		if (this.GetComponent<StopSpawningAlphas>() != null)
		{
			this.GetComponent<StopSpawningAlphas>().PostSoulDoorNotif();
		}
	}
}
