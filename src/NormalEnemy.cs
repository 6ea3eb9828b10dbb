/*
 * Extends Enemy with a grab and a jump attack. Touching the player once adds an enemy to its
 * WeightManager and removes this one from EnemyManager. The attack tweens along a path that rises
 * over a midpoint to the character and is cleared once the target's x is reached.
 */
using UnityEngine;

public class NormalEnemy : Enemy 
{
	private bool	gripped = false;
	private float	__currentAttackDelay;

	protected override void	Start()
	{
		base.Start();
		__currentAttackDelay = 0f;
	}

	protected override void	Update()
	{
		base.Update();
		__currentAttackDelay += Time.deltaTime;
	}
	
	public override void	OnTriggerEnter(Collider coll)
	{
		base.OnTriggerEnter(coll);
		if (coll.tag == "Player" && !gripped)
		{
			gripped = true;
			WeightManager wM = coll.GetComponent<WeightManager>();
			wM.AddEnemy();
			EnemyManager.Instance.RemoveEnemy(this, false);
		}
	}

	protected override void	State_Attack_Init()
	{
		// A zero __currentTargetPos means no jump is in progress, so the path is built only once
		// per attack; State_Attack_Clear resets it.
		if (__currentTargetPos == Vector3.zero)
			InitJumpValues();
	}

	private void	InitJumpValues()
	{
		// path construction
		Vector3 start = transform.position;
		__currentTargetPos = character.position;
		Vector3	wp = Vector3.zero;
		
		// middle on (y)
		wp.y = __currentTargetPos.y + character.renderer.bounds.extents.y;
	
		// middle on (x)
		float	dist = Mathf.Max(transform.position.x, __currentTargetPos.x) - Mathf.Min(transform.position.x, __currentTargetPos.x);
		// The midpoint x lies halfway between the two x positions: from 2 and 8, dist is 6 and
		// wp.x is 5.
		wp.x = Mathf.Min(transform.position.x, __currentTargetPos.x) + dist * 0.5f;

		//save to tween path
		InitITweenJumpPath(start, wp, __currentTargetPos);
		//launch the tween
		LaunchITweenJumpPath(ComputeJumpTime());
	}

	protected override void	State_Attack_Process()
	{
	}

	protected override void	State_Attack_Check()
	{
		// if target is reached
		if (IsCloseTo(transform.position.x, __currentTargetPos.x))
			State_Attack_Clear();
	}
	
	protected override void	State_Attack_Clear()
	{
		DisableITween();

		__currentTargetPos = Vector3.zero;
		__currentState = eState.__INACTIF__;
		__pathfindingNeedToReset = true;
		__currentTargetPlatform = null;
		currentPlatform = null;
		__currentAttackDelay = 0f;
	}

	protected override bool	CanAttack()
	{
		// The delay counts from the last cleared attack, and the enemy must stand on its final
		// target platform.
		return (__currentAttackDelay >= attackDelay && __currentPlatform && __finalTargetPlatform &&
		        currentPlatform.GetInstanceID() == __finalTargetPlatform.GetInstanceID());
	}
}
