/*
 * Base for objects a DeathDoor notifies when its last soul arrives.
 */
using UnityEngine;

public abstract class PostSoulDoorAction : MonoBehaviour {

	public abstract void PostSoulDoorNotif();
}
