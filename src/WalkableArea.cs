/*
 * Describes a walkable platform: its jump links to other platforms and the edge offsets derived
 * from its collider. Its helpers raycast onto the floor layer, give an edge's world x and pick a
 * randomized edge distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class WalkableArea : MonoBehaviour 
{	
	[System.Serializable]
	public struct	sJumpInfo
	{
		public GameObject	platforme;
		public bool			showDebug;
		public Color		debugColor;
		[Range(-1, 1)]	public float	beginXMinJumpPosition;
		[Range(-1, 1)]	public float	beginXMaxJumpPosition;
		[Range(-1, 1)]	public float	endXMinJumpPosition;
		[Range(-1, 1)]	public float	endXMaxJumpPosition;
	}

	public List<sJumpInfo>	jumpLink;	
	public float			xEdgeVisible;
	private float			__xEdge;
	public float			xEdge { get { return __xEdge;} private set { __xEdge = value;}}
	
	private float			__yEdge;
	public float			yEdge { get { return __yEdge;} private set { __yEdge = value;}}
	
	void	Start () 
	{
		// Projects the collider's x half-extent through the backward axis, so facing -x gives the
		// full extent and facing +z gives 0.
		xEdge = Vector3.Dot(Vector3.right, -transform.forward) * collider.bounds.extents.x;
		xEdgeVisible = collider.bounds.extents.x;
		yEdge = -transform.forward.x * collider.bounds.extents.x;
	}

	void	LateUpdate()
	{
	}

	public bool		PlatformIsBelow(float pDirection, int pInstanceID, Vector3 pRaycastDir)
	{
		RaycastHit	hit;
		// A pDirection of 1 or -1 picks the edge, and only a hit within 100 units on the
		// pInstanceID object counts.
		Vector3		start = transform.position + pDirection * xEdge * transform.forward;
		
		if (Physics.Raycast(start, pRaycastDir, out hit, 100f, (1 << LayerMask.NameToLayer("floor"))))
		{
			if (hit.collider.gameObject.GetInstanceID() == pInstanceID)
			{
				return true;
			}
		}
		return false;
	}

	public float	GetXEdge(float pDirection)
	{
		return transform.position.x + pDirection * (-transform.forward.x * collider.bounds.extents.x);
	}

	public float	GetEdgeWithTolerance(float pMinTolerance, float pMaxTolerance)
	{
		// The result never drops below 0.1: an xEdge of 0.5 with a draw of 0.6 gives 0.1.
		return Mathf.Max(0.1f, xEdge - Random.Range(pMinTolerance, pMaxTolerance));
	}

}
