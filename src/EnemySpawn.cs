/*
 * Spawns enemies on a timer while the player is inside this object's box collider. On each tick it
 * picks an allowed type under per-spawner caps and instantiates its prefab at the start point.
 * cPreSpawn then carries the enemy to the end point, and the enemy is registered with EnemyManager
 * under this spawner's instance ID and given a random speed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class EnemySpawn : MonoBehaviour 
{
	[System.Serializable]
	public struct	sSpeed
	{
		public float	minSpeed;
		public float	maxSpeed;
	}


	public float				goToRoadTime = 2f;
	public List<GameObject>		enemyPrefabs;
	public Transform			spawnStartTransform;
	public Transform			spawnEndTransform;
	public float				delayBetweenTwoSpwaning;
	public int					maxLittleEnemys;
	public int					maxAlphaEnemys;
	public sSpeed				minionSpeed;
	public sSpeed				alphaSpeed;
	private Transform			__player;
	private float				__currentDelayBetweenTwoSpawn;
	private BoxCollider			__boxCollider;

	private void	Awake()
	{
		__currentDelayBetweenTwoSpawn = 0f;
		__boxCollider = GetComponent<BoxCollider>();
	}

	private void	Start()
	{
		__player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private void	Update()
	{
		__currentDelayBetweenTwoSpawn += Time.deltaTime;
		// The timer resets even when the player is outside, so a player who enters mid-delay waits
		// for the next full tick.
		if (__currentDelayBetweenTwoSpawn >= delayBetweenTwoSpwaning)
		{
			__currentDelayBetweenTwoSpawn = 0f;
			if (checkDistance())
				Spawn();
		}
	}

	private bool	checkDistance()
	{
		return __boxCollider.bounds.Contains(__player.position);
	}

	private void	Spawn()
	{
		bool	alphaIsPossible = SpawningIsPossible(maxAlphaEnemys, Enemy.EnemyType.ALPHA);
		bool	littleIsPossible = SpawningIsPossible(maxLittleEnemys, Enemy.EnemyType.SMALL);

		// If neither type is under its cap, nothing spawns on this tick.
		if (!alphaIsPossible && littleIsPossible)
			SpawnEnemy(Enemy.EnemyType.SMALL);
		else if (alphaIsPossible && !littleIsPossible)
			SpawnEnemy(Enemy.EnemyType.ALPHA);				
		else if (alphaIsPossible && littleIsPossible)
			SpawnEnemy(GetRandomEnemyType());
	}

	private Enemy.EnemyType	GetRandomEnemyType()
	{
		// Integer Random.Range excludes its upper bound, so this yields the enum values 0 or 1.
		return (Enemy.EnemyType)(Random.Range(0, 2));
	}

	private void	SpawnEnemy(Enemy.EnemyType pType)
	{
		GameObject	go;
		
		// The enum value indexes enemyPrefabs, so the prefab order must follow Enemy.EnemyType.
		go = Instantiate(enemyPrefabs[(int)pType], spawnStartTransform.position, Quaternion.identity) as GameObject;
		go.GetComponent<cPreSpawn>().SetEndPosition(spawnEndTransform.position,goToRoadTime);

		// add data to EnemyManager
		EnemyManager.sEnemyHeaderData	data = new EnemyManager.sEnemyHeaderData();

		data.enemy = go;
		data.enemyType = pType;
		data.spawnID = gameObject.GetInstanceID();

		EnemyManager.Instance.AddEnemy(data);
		
		//set random speed
		Enemy	refEnemy = go.GetComponent<Enemy>();

		// Stores the spawn rotation before LookAt turns the enemy toward the end point; cPreSpawn
		// restores it on arrival.
		refEnemy.baseRotation = go.transform.rotation;

		go.transform.LookAt(spawnEndTransform.position);
		
		if (pType == Enemy.EnemyType.ALPHA)
			refEnemy.SetRandomSpeed(alphaSpeed.minSpeed, alphaSpeed.maxSpeed);
		else
			refEnemy.SetRandomSpeed(minionSpeed.minSpeed, minionSpeed.maxSpeed);
	}

	private bool	SpawningIsPossible(int pMaxLimit, Enemy.EnemyType pType)
	{
		// A cap of zero or less disables that type. Counts are filtered by this object's instance
		// ID, so each spawner has its own caps.
		return (pMaxLimit > 0 && EnemyManager.Instance.GetNumberOfEnemys(pType, gameObject.GetInstanceID()) < pMaxLimit);
	}
}
