/*
 * Forwards a hit on an Enemy-tagged collider to CharacterAttack as a standard or super attack
 * coroutine, chosen by attackType.
 */
using UnityEngine;

public class MeleeAttack : MonoBehaviour
{
	public enum AttackType
	{
		 ATTACK = 0,
		 SUPA_ATTACK,
	}

	[SerializeField] private	AttackType attackType;

	[SerializeField] private	CharacterAttack attackScript;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Enemy")
        {
			// An AlphaEnemy always takes the standard attack with the flag set, whatever
			// attackType is.
			if (other.GetComponent<AlphaEnemy>() != null)
				StartCoroutine(attackScript.StandardAttackTouch(other.gameObject, true));
			else if (attackType == AttackType.ATTACK)
				StartCoroutine(attackScript.StandardAttackTouch(other.gameObject, false));
			else
				StartCoroutine(attackScript.SuperAttackTouch(other.gameObject, false));
		}
	}
}
