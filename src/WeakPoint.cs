/*
 * On destruction, after the base behaviour runs, destroys linkedObject and damages
 * linkedInteractionElement when each is set. The boom context-menu entry triggers this by hand.
 */
using UnityEngine;

public class WeakPoint : InteractionElement
{
	[SerializeField] private GameObject linkedObject;

	[SerializeField] private InteractionElement linkedInteractionElement;

	[ContextMenu("boom")]
	protected override void Destruction()
	{
		base.Destruction();

		if(linkedObject != null)
		{
			Destroy(linkedObject);
		}

		if(linkedInteractionElement != null)
		{
			linkedInteractionElement.Damage();
		}
	}
}
