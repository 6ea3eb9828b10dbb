/*
 * Each time the object is enabled, hides the label of every credits name, then shows it and plays
 * its animation after that name's delay. Child i of names pairs with times[i], so names needs at
 * least as many children as times has entries.
 */
using UnityEngine;
using System.Collections;

public class CreditsScript : MonoBehaviour 
{
	public Transform names;
	public float[] times;

	private void OnEnable()
	{
		for (int i = 0; i < times.Length; i++)
		{
			GameObject go = names.GetChild(i).gameObject;

			StartCoroutine(StartAnimation(go, times[i]));
			
		}
	}

	private IEnumerator StartAnimation(GameObject go, float time)
	{
		go.transform.GetComponentInChildren<UILabel>().enabled = false;
		yield return new WaitForSeconds(time);
		go.transform.GetComponentInChildren<UILabel>().enabled = true;
		go.GetComponent<Animation>().Play();
	}
}
