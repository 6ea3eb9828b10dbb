using UnityEngine;

/// <summary>
/// Lets the player jump up through the platform from below and stand on it from above.
/// </summary>
public class OneWayPlateform : MonoBehaviour 
{
	private Collider realcollider;
	private CharacterController player;

	void Awake () 
	{
		realcollider = GetComponent<Collider>();
	}

	void Start()
	{
		// Expects exactly one Character in the scene at Start.
		player = FindObjectOfType<Character>().GetComponent<CharacterController>();
	}

	void Update()
	{
		// The collider becomes a trigger whenever the player's feet are below the platform's
		// top, so it only turns solid once he is wholly above it.
		if (player.bounds.min.y < realcollider.bounds.max.y)
		{
			realcollider.isTrigger = true;
		}
		else
		{
			realcollider.isTrigger = false;
		}
	}
}
