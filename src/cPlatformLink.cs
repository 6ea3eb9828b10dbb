/*
 * Describes a one-way connection from this platform to linkedObject, which cAStar follows as a
 * graph edge. The links list holds jump windows as fractions from -1 to 1 of the platform's
 * half-width. Helper methods turn a fraction into a world point on the platform's top surface and
 * pick the window nearest a position. Gizmos draw each window when drawDebug is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class cPlatformLink : MonoBehaviour {

	#region Attributes
	[System.Serializable]
	#region struct sLink
	public struct sLink
	{
		/// <summary>
		/// A fraction p maps to an offset of -transform.forward × halfWidth × p from the collider
		/// center; -1 and 1 are opposite edges.
		/// </summary>
		[Range(-1f, 1f)] public float beginXMinJumpPosition;
		[Range(-1f, 1f)] public float beginXMaxJumpPosition;

		[Range(-1f, 1f)] public float endXMinJumpPosition;
		[Range(-1f, 1f)] public float endXMaxJumpPosition;

		/// <summary>
		/// Drawn as a horizontal line this many units above the platform's pivot.
		/// </summary>
		[Range(0f, 100f)] public float height;
	}
	#endregion
	
	public cPlatformLink linkedObject;

	public bool drawDebug;
	public Color debugColor;

	public List<sLink> links;

	/// <summary>
	/// Both extents come from the renderer's bounds, while GetCornerCoord measures from the
	/// collider's center.
	/// </summary>
	public float halfWidth { get { return renderer.bounds.extents.x; } }
	public float halfHeight { get { return renderer.bounds.extents.y; } }
	#endregion

	// Use this for initialization
	void Awake()
	{ }

	// Use this for initialization
	void Start()
	{ }

	// Update is called once per frame
	void Update()
	{ }

	void OnDrawGizmos()
	{
		// The Unity object test fails both for an empty reference and for a destroyed linked
		// platform.
		if (drawDebug && linkedObject)
		{
			for (int index = 0; index < links.Count; index++)
			{
				Gizmos.color = GetDebugColor(links[index].beginXMinJumpPosition, links[index].beginXMaxJumpPosition);
				// Each window edge is drawn as a one-unit vertical line rising from the platform
				// top.
				Gizmos.DrawLine(GetJumpEdgeBase(links[index].beginXMinJumpPosition), GetJumpEdgeBase(links[index].beginXMinJumpPosition) + transform.up);
				Gizmos.DrawLine(GetJumpEdgeBase(links[index].beginXMaxJumpPosition), GetJumpEdgeBase(links[index].beginXMaxJumpPosition) + transform.up);

				Gizmos.color = GetDebugColor(links[index].endXMinJumpPosition, links[index].endXMaxJumpPosition);
				Gizmos.DrawLine(linkedObject.GetJumpEdgeBase(links[index].endXMinJumpPosition), linkedObject.GetJumpEdgeBase(links[index].endXMinJumpPosition) + linkedObject.transform.up);
				Gizmos.DrawLine(linkedObject.GetJumpEdgeBase(links[index].endXMaxJumpPosition), linkedObject.GetJumpEdgeBase(links[index].endXMaxJumpPosition) + linkedObject.transform.up);

				Gizmos.color = debugColor;
				Vector3 halfWidth = new Vector3(renderer.bounds.extents.x, 0, 0);
				Vector3 height = new Vector3(0, links[index].height, 0);
				Gizmos.DrawLine(transform.position - halfWidth + height, transform.position + halfWidth + height);
			}
		}
	}

	Color GetDebugColor(float pMin, float pMax)
	{
		// A window whose min is greater than its max is drawn in the inverted color.
		if (pMin > pMax) { return new Color(1f - debugColor.r, 1f - debugColor.g, 1f - debugColor.b, debugColor.a); }
		return debugColor;
	}

	public Vector3 GetCornerCoord(float pPercent)
	{
		float sign = Mathf.Sign(pPercent);
		// Sign times Abs gives back the fraction's sign. With halfWidth 2, p = -0.5 gives center +
		// forward × 1; Mathf.Sign(0) is 1, but the offset is still zero.
		return gameObject.collider.bounds.center + sign * -transform.forward * (halfWidth * Mathf.Abs(pPercent));
	}

	public Vector3 OffsetCornerCoordToTheTop(Vector3 pCornerCoord)
	{
		// Moves a center-height point up by halfHeight to the top surface.
		return pCornerCoord + transform.up * halfHeight;
	}

	public Vector3 GetJumpEdgeBase(float pFactor)
	{
		return OffsetCornerCoordToTheTop(GetCornerCoord(pFactor));
	}

	public Vector3 GetSpecificTopCoord(Vector3 pCoord, float pDist)
	{
		return pCoord + transform.up * pDist;
	}

	public Vector3 GetJumpEdgeTarget(float pFactor, float pDist)
	{
		return GetSpecificTopCoord(GetJumpEdgeBase(pFactor), pDist);
	}

	/// <summary>
	/// Picks the link whose begin window midpoint, raised by pPosition.y along up, is nearest
	/// pPosition. With min -0.4 and max 0.8 the midpoint is 0.2.
	/// </summary>
	public int GetClosestTargetArea(Vector3 pPosition)
	{
		float closestDistance = 1000f;
		int bestIndex = 0;
		for (int index = 0; index < links.Count; index++)
		{
			float value = links[index].beginXMinJumpPosition + (links[index].beginXMaxJumpPosition - links[index].beginXMinJumpPosition) / 2f;
			Vector3 target = GetJumpEdgeTarget(value, pPosition.y);
			float dist = Vector3.Distance(pPosition, target);
			// Using <= means later links win ties. An empty list, or all distances over 1000,
			// returns index 0.
			if (dist <= closestDistance) { closestDistance = dist; bestIndex = index; }
		}
		return bestIndex;
	}
}
