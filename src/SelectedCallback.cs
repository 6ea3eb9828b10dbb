/*
 * Focus activates every object in things, and Unfocus deactivates them all.
 */
using UnityEngine;

public class SelectedCallback : MonoBehaviour 
{
	public GameObject[] things;
	
	public void Unfocus()
	{
		for (int i = 0; i < things.Length; i ++)
			things[i].SetActive(false);
	}
	
	public void Focus()
	{
		for (int i = 0; i < things.Length; i ++)
			things[i].SetActive(true);
	}
}
