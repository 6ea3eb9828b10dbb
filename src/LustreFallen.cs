/*
 * Landing and crush logic for a falling chandelier. Every frame it casts a short ray along the
 * bottom edge of its collider. Players are killed, enemies removed, weak floors broken and flames
 * destroyed. The first other hit, except CameraThing, plays the landing once: shake, sound,
 * effect, and a frozen rigidbody.
 */
using UnityEngine;

public class LustreFallen : MonoBehaviour {

	[SerializeField]
	LayerMask msk;

	[SerializeField]
	FmodEventAudioSource groundHit;

	[SerializeField]
	GameObject fx;

	private Transform mTransform;
	private Collider mCollider;

	private bool didBoom;

	private void Awake()
	{
		mTransform = GetComponent<Transform>();
		mCollider = GetComponent<Collider>();
	}

	private void Update()
	{
		// The ray starts just under the bottom-left corner. Ray normalizes (3, -0.2, 0), so over a
		// length of 4 it drops about 0.27 units.
		Ray checkRay = new Ray(new Vector3(mCollider.bounds.min.x, mCollider.bounds.min.y - 0.01f, mTransform.position.z), new Vector3(3f, -0.2f, 0f));
		RaycastHit[] hits;
		// The length equals the collider's width, so the ray spans roughly the underside.
		hits = Physics.RaycastAll(checkRay, mCollider.bounds.size.x, msk);

		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider.CompareTag("Player"))
			{
				hits[i].collider.GetComponent<WeightManager>().ProtoDie(false);
			}
			else if (hits[i].collider.CompareTag("Enemy"))
			{
				EnemyManager.Instance.RemoveEnemy(hits[i].collider.GetComponent<Enemy>(), true);
			}
			else if (hits[i].collider.CompareTag("WeakFloor"))
			{
				WeakFloor floor = hits[i].collider.GetComponent<WeakFloor>();
				if (floor != null)
				{
					floor.Destroy();
				}
			}
			else if (hits[i].collider.CompareTag("Flame"))
			{
				Destroy(hits[i].collider.gameObject);
			}
			else if (!hits[i].collider.CompareTag("CameraThing"))
			{
				// didBoom limits the landing effects to one time, while crushing keeps running
				// every frame.
				if (!didBoom)
				{
					Camera.main.GetComponent<ScreenShake>().AddShake(2f);
					groundHit.Play();
					fx.SetActive(true);
					didBoom = true;
					rigidbody.isKinematic = true;
					rigidbody.useGravity = false;
				}
			}
		}
	}
}
