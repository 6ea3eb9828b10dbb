/*
 * A* pathfinding between platforms linked by cPlatformLink components. It runs only while monsters
 * count on this platform and the player has changed platform. The search starts from this platform
 * and targets the player's current one. The result is nextPlatform, the first hop from here toward
 * the player. Open and closed lists hold sAStarData structs and are rebuilt on each search.
 */
using UnityEngine;
using System.Collections.Generic;

public class cAStar : MonoBehaviour
{

	private int __monstersOnIt;
	public int monstersOnIt
	{
		get { return __monstersOnIt; }
		// Clamped at 0, so extra decrements leave the count at 0 instead of going negative.
		set { __monstersOnIt = Mathf.Max(0, value); }
	}

	private Character __player;

	private GameObject __playerPlatform;

	private GameObject __nextPlatform;
	public GameObject nextPlatform { get { return __nextPlatform; } }

	private List<sAStarData> __openList;
	private List<sAStarData> __closedList;

	void Start()
	{
		__monstersOnIt = 0;

		__player = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
		__playerPlatform = null;

		__nextPlatform = null;

		__openList = new List<sAStarData>();
		__closedList = new List<sAStarData>();
	}

	void Update()
	{
		// With no monsters, the player's platform isn't tracked, so a later change is picked up on
		// the first frame a monster is counted.
		if (monstersOnIt > 0 && __playerPlatform != __player.currentPlatform)
		{
			__playerPlatform = __player.currentPlatform;
			FindPathToTargetPlatform();
		}
	}

	void FindPathToTargetPlatform()
	{
		// With no player platform, no search runs and nextPlatform keeps its previous value.
		if (__playerPlatform == null) { return; }

		ClearAllAStarList();
		SetAStarDataOfCurrentPlatform();

		// The start platform is expanded first. The loop then moves the lowest-F open node to
		// closed until the player's platform is closed or nothing is left open.
		CheckNeighborPlatform(__closedList[0]);
		while (__openList.Count != 0 && !AlreadyExistInTheList(__closedList, __playerPlatform.GetInstanceID()))
		{
			sAStarData bestNode = GetBestNode();
			AddPlatformToList(__closedList, bestNode);
			__openList.Remove(bestNode);

			CheckNeighborPlatform(bestNode);
		}
		// If the player's platform is unreachable, GetPlatform returns an empty struct with a null
		// parent, so nextPlatform becomes null. The same happens when the player is on this
		// platform.
		sAStarData bestData = GetPlatform(__closedList, __playerPlatform.GetInstanceID());
		FindAndSetTarget(bestData);
	}

	void CheckNeighborPlatform(sAStarData pCurPlatform)
	{
		// Only links on the current platform are followed, so each cPlatformLink is a one-way edge
		// to its linkedObject.
		cPlatformLink[] platformLinks = pCurPlatform.platform.GetComponents<cPlatformLink>();
		if (platformLinks == null) { return; }

		foreach (cPlatformLink link in platformLinks)
		{
			if (link.linkedObject == null) { continue; }
			GameObject platform = link.linkedObject.gameObject;
			if (AlreadyExistInTheList(__closedList, platform.GetInstanceID())) { continue; }

			sAStarData data = new sAStarData();

			data.H = Vector3.Distance(__playerPlatform.transform.position, platform.transform.position);
			// G adds center-to-center distances along the path. A neighbor 5 from a start with G
			// 0, and 8 from the player's platform, gets G 5, H 8, F 13.
			data.G = pCurPlatform.G + Vector3.Distance(pCurPlatform.platform.transform.position, platform.transform.position);
			data.F = data.H + data.G;
			data.platform = platform;
			data.parent = pCurPlatform.platform;

			if (!AlreadyExistInTheList(__openList, platform.GetInstanceID()))
			{
				AddPlatformToList(__openList, data);
			}
			else
			{
				// H is the same for a given platform, so keeping the lower F keeps the shorter
				// route found so far.
				ReplacePlatformInTheList(__openList, data);
			}
		}
	}

	void SetAStarDataOfCurrentPlatform()
	{
		sAStarData dataOfCurrentPlatform = new sAStarData();
		// The start node is already closed, so only its platform and null parent matter; G and F
		// stay 0.
		dataOfCurrentPlatform.H = Vector3.Distance(transform.position, __playerPlatform.transform.position);
		dataOfCurrentPlatform.platform = gameObject;
		__closedList.Add(dataOfCurrentPlatform);
	}

	void FindAndSetTarget(sAStarData pAStarData)
	{
		sAStarData data = pAStarData;
		__nextPlatform = null;
		// Walks parents back to the start, whose parent is null. For start→A→B it records B, then
		// A, so nextPlatform ends as A, the first hop.
		while (data.parent != null)
		{
			__nextPlatform = data.platform;
			data = GetPlatform(__closedList, data.parent.GetInstanceID());
		}
	}

	void ClearAllAStarList()
	{
		__openList.Clear();
		__closedList.Clear();
	}

	bool AlreadyExistInTheList(List<sAStarData> pList, int pInstanceID)
	{
		foreach (sAStarData platform in pList)
		{
			if (platform.platform.GetInstanceID() == pInstanceID) { return true; }
		}
		return false;
	}

	void AddPlatformToList(List<sAStarData> pList, sAStarData pAStarData)
	{
		pList.Add(pAStarData);
	}

	void ReplacePlatformInTheList(List<sAStarData> pList, sAStarData pAStarData)
	{
		for (int index = 0; index < pList.Count; index++)
		{
			if (pList[index].platform.GetInstanceID() == pAStarData.platform.GetInstanceID())
			{
				if (pList[index].F > pAStarData.F)
				{
					pList[index] = pAStarData;
				}
			}
		}
	}

	sAStarData GetBestNode()
	{
		int bestIndex = 0;

		for (int index = 1; index < __openList.Count; index++)
		{
			// The strict comparison means ties keep the earliest open entry.
			if (__openList[bestIndex].F > __openList[index].F)
			{
				bestIndex = index;
			}
		}
		return __openList[bestIndex];
	}

	sAStarData GetPlatform(List<sAStarData> pList, int pInstanceID)
	{
		foreach (sAStarData platform in pList)
		{
			if (platform.platform.GetInstanceID() == pInstanceID)
			{
				return platform;
			}
		}
		// A missing platform gives a default struct with null platform and parent.
		return new sAStarData();
	}

	#region SubClass
	/// <summary>
	/// A value type, so list entries are copies and ReplacePlatformInTheList overwrites whole
	/// elements.
	/// </summary>
	struct sAStarData
	{
		public float H, G, F;

		public GameObject parent;
		public GameObject platform;

		public sAStarData(float pH = 0f, float pG = 0f, float pF = 0f, GameObject pParent = null, GameObject pPlatform = null)
		{
			H = pH; G = pG; F = pF;
			parent = pParent; platform = pPlatform;
		}
	}
	#endregion
}
