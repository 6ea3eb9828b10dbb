/*
 * Seven seconds after start, activates every direct child and plays the object's Animation
 * component if it has one.
 */
using UnityEngine;
using System.Collections;

public class DelayAnim : MonoBehaviour
{

	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(7f);
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play();
		}
	}
}
