/*
 * Switches the target object on when a Player-tagged collider enters, unless it is already active
 * in the hierarchy.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ActivateOnEnter : MonoBehaviour
{

	[SerializeField]
	private GameObject target;

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !target.activeInHierarchy)
		{
			target.SetActive(true);
		}
	}
}
