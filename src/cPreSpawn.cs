/*
 * Moves a freshly spawned enemy from its spawn position to the end point with its spawning
 * animation on. It then restores the enemy's base rotation, enables its collider and Enemy
 * component, and disables itself. Awake sets the end point equal to the start because
 * SetEndPosition is called only after Instantiate.
 */
using UnityEngine;

public class cPreSpawn : MonoBehaviour 
{
	public float		startToEndPosTime;
	private Transform	__mTransform;
	private Vector3		__endPosition;
	private float		__currentTime;
	private Vector3		__StartPosition;

	private void	Awake()
	{
		__mTransform = transform;
		__StartPosition = __mTransform.position;
		__endPosition = __mTransform.position;
		__currentTime = 0f;

		// simulate the enemy in spawning animation
		Enemy	refEnemy = GetComponent<Enemy>();
		refEnemy.getAnimParams();
		refEnemy.changeSpawningAnim(true);
	}

	private void	FixedUpdate()
	{
		__currentTime += Time.fixedDeltaTime;
		// t is elapsed physics time over startToEndPosTime, and Lerp clamps past 1, so 2.1 of 2
		// seconds lands exactly on the end point.
		float	t = __currentTime / startToEndPosTime;
		__mTransform.position = Vector3.Lerp(__StartPosition, __endPosition, t);

		if (t >= 1f)
		{
			collider.enabled = true;
			Enemy	refEnemy = GetComponent<Enemy>();
			refEnemy.transform.rotation = refEnemy.baseRotation;
			refEnemy.enabled = true;
			refEnemy.changeSpawningAnim(false);
			enabled = false;
		}
	}

	public void		SetEndPosition(Vector3 pPosition, float time)
	{
		startToEndPosTime = time;
		__endPosition = pPosition;
	}
}
