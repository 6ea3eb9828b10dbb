/*
 * Pressure plate that sends Activate or Desactivate to a target, based on the player's weightStep.
 * Each of the four weight steps can be set to press it. stayActivated only controls stepping off:
 * when false, leaving the plate releases it. A disallowed weight while standing on it releases it
 * in any case.
 */
using UnityEngine;
using System.Collections.Generic;

public class PressionButton : MonoBehaviour {

	public bool activableOnFree;
	public bool activableOnLight;
	public bool activableOnHeavy;
	public bool activableOnOverWeight;
	public bool stayActivated = true;
	/// <summary> Keep in mind You must not move the object </summary>
	public GameObject target;
	/// <summary> Set to true when the GameObject trigger the Target </summary>
	private bool activated = false;
	
	private Dictionary<int, bool> weightStepActivation;

	private void Awake()
	{
		// Keys 0 to 3 match weightStep cast to int; any other step value would make the indexer
		// throw KeyNotFoundException.
		this.weightStepActivation = new Dictionary<int, bool>()
		{
			{ 0, this.activableOnFree },
			{ 1, this.activableOnLight },
			{ 2, this.activableOnHeavy },
			{ 3, this.activableOnOverWeight },
		};
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
		{
			CharacterData data = other.GetComponent<CharacterData>();
			if (this.weightStepActivation[(int)data.weightStep])
			{
				if (!this.activated && this.target != null)
				{
					// Sent only when going from released to pressed, so Activate fires once per
					// press, not on every physics step.
					this.target.SendMessage("Activate");
				}
				this.activated = true;
			}
			else if (!this.stayActivated || this.activated)
			{
				if (this.activated && this.target != null)
				{
					this.target.SendMessage("Desactivate");
				}
				this.activated = false;
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player" && !stayActivated)
		{
			if(activated)
			{
				activated = false;
				target.SendMessage("Desactivate");
			}
		}
	}
}
