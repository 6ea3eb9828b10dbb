/*
 * Chandelier hanging from a rope. In Start it raycasts up to the ceiling to size and place the
 * rope and its weak point. It then loops every frame, showing a warning material and, after
 * destroyingTime, calling Destruction whenever destroying is set. FixedUpdate clears destroying at
 * every physics step. Destruction frees the mesh to fall under physics and enables LustreFallen
 * for its landing.
 */
using UnityEngine;
using System.Collections;

public class Lustre : InteractionElement {

	[SerializeField]
	private LayerMask ropeRaycastMask;
	[SerializeField]
	private GameObject rope;
	[SerializeField]
	private GameObject weakPoint;
	[SerializeField]
	private GameObject mesh;
	[SerializeField]
	private Material warningMT;
	[SerializeField]
	private FmodEventAudioSource cordeSound;
	[SerializeField]
	private FmodEventAudioSource cordeBreakSound;

	private Transform mTransform;

	private bool destroying;
	[SerializeField]
	private float destroyingTime = 0.3f;
	private bool warning;
	private Material baseMT;

	private bool cordePlaying;

	private bool fallen;
	private LustreFallen lustreFallen;

	private void Awake()
	{
		mTransform = transform;
		// Keeps the mesh's own material instance so it can be restored after the warning material.
		baseMT = mesh.renderer.material;
	}
	
	IEnumerator Start()
	{
		// GetComponentInChildren also searches this object; the landing logic stays off until
		// Destruction.
		lustreFallen = mTransform.GetComponentInChildren<LustreFallen>();
		lustreFallen.enabled = false;
		RaycastHit hit;
		// The ray starts at the top of the mesh collider, so hit.distance is the gap from the
		// chandelier top to whatever ropeRaycastMask hits above.
		Physics.Raycast(mTransform.position + Vector3.up * mesh.collider.bounds.size.y / 2f, Vector3.up, out hit, Mathf.Infinity, ropeRaycastMask);
		// The rope is centered halfway up the gap: with pivot y 5, mesh height 2 and distance 6,
		// the center is at 5 + 1 + 3 = 9 and the y scale is 3.
		rope.transform.position = new Vector3(mTransform.position.x, mTransform.position.y + mesh.collider.bounds.size.y / 2f + hit.distance / 2f, mTransform.position.z);
		rope.transform.localScale = new Vector3(rope.transform.localScale.x, hit.distance / 2f, rope.transform.localScale.z);
		weakPoint.SetActive(true);
		weakPoint.transform.position = rope.transform.position;
		rope.SetActive(true);
		// Texture tiling follows rope length: scale 3 gives Floor(7.5) = 7 repeats, written
		// identically for the color and normal maps.
		rope.renderer.material.SetTextureScale("_MainTex", new Vector2(1f, Mathf.Floor(rope.transform.localScale.y * 2.5f)));
		rope.renderer.material.SetTextureScale("_BumpMap", new Vector2(1f, Mathf.Floor(rope.transform.localScale.y * 2.5f)));


		float _t = 0f;
		while (true)
		{
			if (destroying)
			{
				if (!warning)
				{
					ChangeMt(warningMT); warning = true;
				}
				// _t only grows while destroying holds; the else branch resets it, so the delay is
				// over consecutive frames.
				if (_t > destroyingTime)
				{
					Destruction();
				}
				_t += Time.deltaTime;
			}
			else
			{
				if (warning)
				{
					ChangeMt(baseMT);
					warning = false;
				}
				_t = 0f;
			}

			yield return null;
		}
	}

	protected override void Destruction()
	{
		fallen = true;
		cordeBreakSound.Play();
		mesh.rigidbody.isKinematic = false;
		mesh.rigidbody.WakeUp();
		// Reparenting the mesh to this object's parent keeps it alive when base.Destruction
		// destroys this object.
		mesh.transform.parent = mTransform.parent;
		// Restores the normal look, since the warning material may be on when the fall starts.
		mesh.renderer.material = baseMT;
		mesh.GetComponent<LustreFallen>().enabled = true;
		lustreFallen.enabled = true;
		base.Destruction();
	}

	IEnumerator CordeSound()
	{
		cordePlaying = true;
		// cordePlaying stays true during the random 1 to 2.5 second wait, until the rope sound
		// plays.
		yield return new WaitForSeconds(Random.Range(1f, 2.5f));
		cordeSound.Play();
		cordePlaying = false;
	}

	void FixedUpdate()
	{
		destroying = false;
	}

	void ChangeMt(Material MT)
	{
		mesh.renderer.material = MT;
	}
}
