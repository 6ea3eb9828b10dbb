/*
 * Moves a projectile along its forward axis by speed per physics step for straightTime seconds.
 * After that, the rigidbody takes over with gravity and a launch velocity, easing x toward 0 and y
 * toward -1. Interaction elements take damage if destructible and end the missile. Enemies use up
 * enemyLife or alphaEnemyLife, other surfaces reflect it until rebounds runs out, and lifeTime
 * caps how long it exists.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Missile movement.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class MissileMovement : MonoBehaviour 
{
	public float speed;

	[SerializeField] private GameObject bloodFX;
	[SerializeField] private float lifeTime;
	[SerializeField] private float straightTime;
	[SerializeField, Range(0, 20)] private float maxGravity;
	[Range(0, 2), SerializeField] private float gravityApplication;
	[SerializeField] private int enemyLife;
	[SerializeField] private int alphaEnemyLife = 0;
	[SerializeField] private int rebounds = 2;

	[SerializeField] private FmodEventAudioSource missileSprotchWall;

	// Cache
	private Transform mTransform;
	private Rigidbody mRigidBody;

	private float _t;
	private float _g;

	private bool transitioned;

	void Awake()
	{
		// Inspector values are entered as positive numbers and negated once here, so they are
		// stored as downward amounts.
		maxGravity = -maxGravity;
		gravityApplication = -gravityApplication;
		mTransform = transform;
		mRigidBody = rigidbody;
	}
	
	void FixedUpdate () 
	{
		if(_t > straightTime)
		{
			if(!transitioned)
			{
				// Runs only on the first step past straightTime. For example, speed 0.2 gives a
				// launch velocity of 20 along forward.
				mRigidBody.velocity = mTransform.forward * speed * 100;
				transitioned = true;
				mRigidBody.useGravity = true;
			}
			Vector3 _velocity = mRigidBody.velocity;
			// A lerp factor of 0.01 closes 1% of the gap each step, so an x velocity of 20 becomes
			// 19.8.
			_velocity.x = Mathf.Lerp(mRigidBody.velocity.x, 0, 0.01f);
			_velocity.y = Mathf.Lerp(mRigidBody.velocity.y, -1, 0.01f);
			mRigidBody.velocity = _velocity;
		}
		else
		{
			//	Déplacement
			mTransform.Translate(Vector3.forward * speed, Space.Self);		
		}

		_t += Time.fixedDeltaTime;
	}

	void Update()
	{
		lifeTime -= Time.deltaTime;
		if(lifeTime <= 0)
		{
			Destroy(gameObject);
		}
	}

	//	Collisions
	void OnTriggerEnter(Collider other)
	{
		InteractionElement w = other.GetComponent<InteractionElement>();
		if(w != null)
		{
			if(w.destructible)
				w.Damage();
			Destroy(gameObject);
		}

		if (other.CompareTag("Enemy"))
		{
			Enemy enemy = other.GetComponent<Enemy>();

			if(enemy.type == Enemy.EnemyType.SMALL)
			{
				EnemyManager.Instance.MinionDeathSound(EnemyManager.eSoundState.__PLAY__);
			}

			KillEnemy(enemy);
		}
	}

	void OnCollisionEnter(Collision col)
	{
		if (col.collider.CompareTag("Enemy"))
		{
			Enemy enemy = col.collider.GetComponent<Enemy>();

			KillEnemy(enemy);
		}
		else
		{
			// Non-enemy contacts reflect forward around the first contact normal. With rebounds at
			// 2, the sound-and-die routine starts on the third such hit.
			mTransform.forward = Vector3.Reflect(mTransform.forward, col.contacts[0].normal);

			if(rebounds <= 0 ){

				StartCoroutine(SoundAndDie());
				
			}
			
			rebounds--;
		}
	}

	IEnumerator SoundAndDie()
	{

		missileSprotchWall.Play();
		GameObject obj =  Instantiate(bloodFX) as GameObject;
		obj.transform.position = mTransform.position;
		// Disabling the collider and the first child hides the missile while the wall sound plays
		// during the wait.
		collider.enabled = false;
		transform.GetChild(0).gameObject.SetActive(false);
		yield return new WaitForSeconds(1.169f);

		Destroy (gameObject);
	}

	/// <summary>
	/// Small enemies are always removed and cost one enemyLife. Other enemies cost one
	/// alphaEnemyLife and are removed, along with the missile, only when it drops to zero or below.
	/// With the default of 0, the first hit does both.
	/// </summary>
	void KillEnemy(Enemy e)
	{
		if (e.type == Enemy.EnemyType.SMALL)
			{

			enemyLife --;
		EnemyManager.Instance.RemoveEnemy(e, true);
			if (enemyLife <= 0)
				{
				Destroy(gameObject);	
			}

		}
		else
		{
			alphaEnemyLife --;
			if (alphaEnemyLife <= 0)
			{
				EnemyManager.Instance.RemoveEnemy(e, true);
				Destroy(gameObject);	
			}

		}

	
	}
}
