/*
 * Runs a timed sequence measured from Start. At each handTimes entry it adds a screen shake and
 * plays the animation on the matching child. At each rockTimes entry it plays every particle
 * system under the matching rock. Every frame it keeps the camera shake at no less than
 * constantShake.
 */
using UnityEngine;

public class Hands : MonoBehaviour 
{
	[SerializeField]		private float constantShake;
	[SerializeField]		private float handShake;
	[SerializeField]		private float[] handTimes;


	[Header("rocks")]
	[SerializeField]		private GameObject[] rocks;
	[SerializeField]		private float[] rockTimes;
	private bool[] shaked;
	private bool[] rocked;
	private ScreenShake screenShake;
	
	private float _t = 0.0f;

	private void	Start()
	{
		shaked = new bool[handTimes.Length];
		rocked = new bool[rockTimes.Length];

		for (int i = 0; i < shaked.Length; i++)
		{
			shaked[i] = false; 
		}
		for (int i = 0; i < rockTimes.Length; i++)
		{
			rocked[i] = false;
		}
		
		screenShake = Camera.main.GetComponent<ScreenShake>();
	}

	private void	Update()
	{
		_t += Time.deltaTime;
		for (int i = 0; i < handTimes.Length; i++)
		{
			// The flags make each entry fire only once; child i of this transform belongs to
			// handTimes[i].
			if (handTimes[i] < _t && !shaked[i])
			{
				shaked[i] = true;
				screenShake.AddShake(handShake);
				transform.GetChild(i).GetComponent<Animation>().Play();
			}
		}

		if (screenShake.GetShake() < constantShake)
			screenShake.SetShake(constantShake);

		for (int i = 0; i < rockTimes.Length; i++)
		{
			if (rockTimes[i] < _t && !rocked[i])
			{
				for (int j = 0; j < rocks[i].transform.childCount; j++)
				{
					rocks[i].transform.GetChild(j).GetComponent<ParticleSystem>().Play();
				}
				rocked[i] = true;
			}
		}
	}
}
