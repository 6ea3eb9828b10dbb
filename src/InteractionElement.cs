/*
 * Base for breakable level objects: each Damage call removes one life. At zero or below it calls
 * the overridable Destruction, which destroys the object by default. Activate is an empty hook for
 * subclasses.
 */
using UnityEngine;

public class InteractionElement : MonoBehaviour {

	[Header("Interaction Element")]
	public bool destructible = false;
	[SerializeField]
	protected int life;

	//BEHAVIOR === === === === === === === === === === === === === === === === === === === === === === === === === === === 

	public void Damage()
	{
		life--;
		// Because the check is <= 0, a life set to 0 or less is destroyed on the first hit.
		if (life <= 0)
		{
			Destruction();
		}
	}

	protected virtual void Destruction()
	{
		Destroy(gameObject);
	}

	public virtual void Activate()
	{
	}
}
