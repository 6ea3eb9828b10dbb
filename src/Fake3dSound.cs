/*
 * Fades an FMOD source in while the player is within distance of this object and out otherwise.
 * The volume changes by sondChangeSpeed per second and is sent to the source every frame.
 */
using UnityEngine;

public class Fake3dSound : MonoBehaviour 
{
	public bool ShowDistance;
	public float distance;
	public float sondChangeSpeed;
	public FmodEventAudioSource audioSource;

	private Transform player;
	private Transform mTransform;

	private float volume;
	private bool soundState;

	void Awake () 
	{
		mTransform = transform;
	}

	void Start()
	{
		player = FindObjectOfType<Character>().transform;

	}

	void Update()
	{
		float _distance = Vector3.Distance(player.position, mTransform.position);

		bool playerClose = _distance <= distance;
		// Flipping soundState whenever it differs leaves it equal to playerClose. For example,
		// with distance 10 and the player 8 units away, it becomes true.
		if(playerClose != soundState)
		{
			soundState = ! soundState;
		}

		if(soundState)
		{
			if(volume < 100)
			{
				volume += sondChangeSpeed * Time.deltaTime;
			}
		}
		else
		{
			if(volume > 0)
			{
				volume -= sondChangeSpeed * Time.deltaTime;
			}
		}

		audioSource.SetVolume(volume);

	}

	void OnDrawGizmos()
	{
		if(ShowDistance)
		{
			Gizmos.DrawSphere(transform.position, distance);
		}
	}
}
