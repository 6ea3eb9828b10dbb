/*
 * Marks a main-menu camera position. On Awake it builds LinkedPointsDic from the linked points and
 * their transition times, which MenuController uses to allow a move and to time it. Name caches
 * the object's name for lookups.
 */
using UnityEngine;
using System.Collections.Generic;


public class MainMenuCameraPoint : MonoBehaviour 
{
	[SerializeField] private MainMenuCameraPoint[]		linkedPoints;
	[SerializeField] private float[]					linkedPointsTransitionTime;
	public GameObject									panel;

	private Dictionary<MainMenuCameraPoint, float>		linkedPointsDic;
	private Transform									mTransform;
	public Dictionary<MainMenuCameraPoint, float>		LinkedPointsDic	{ get {return linkedPointsDic;}}
	public Transform									GetTransform	{ get {return mTransform;}}
	private string										name;
	public string										Name	{ get {return name;}}

	void			Awake()
	{
		name = gameObject.name;
		mTransform = transform;
		linkedPointsDic = Utils.CreateDictionnary<MainMenuCameraPoint, float>(linkedPoints, linkedPointsTransitionTime);
	}
}
