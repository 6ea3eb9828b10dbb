/*
 * Plays a blood effect by raising the shader float "_play" on all child renderers' materials from
 * 0 to 1 after a delay, then destroys the object. Start fills the material cache and zeroes the
 * value before DoBlood reads it.
 */
using UnityEngine;
using System.Collections;

public class BloodFX : MonoBehaviour 
{
	[SerializeField]	private float		delay;
	[SerializeField]	private float		speed;
	private int								bloodId;
	private Material[]						_material;
	
	private void	Start()
	{
		Transform t = this.GetComponent<Transform>();

		_material = new Material[t.childCount];
		for (int i = 0; i < _material.Length; i++)
		{
			_material[i] = t.GetChild(i).GetComponent<Renderer>().material;
		}

		bloodId = Shader.PropertyToID("_play");
		
		for (int i = 0; i < _material.Length; i++)
		{
			_material[i].SetFloat(bloodId, 0.0f);
		}
		StartCoroutine(DoBlood());
	}

	public IEnumerator DoBlood()
	{
		yield return new WaitForSeconds(delay);
		float						swoochLevel = 0.0f;
		
		while (swoochLevel < 1.0f)
		{
			swoochLevel += speed * Time.deltaTime;
			// Clamping makes the last step land exactly on 1: 0.95 plus a 0.1 step becomes 1,
			// which also ends the loop.
			swoochLevel = Mathf.Min(swoochLevel, 1.0f);
			for (int i = 0; i < _material.Length; i++)
			{
				_material[i].SetFloat(bloodId, swoochLevel);
			}
			yield return null;
		}

		Destroy(this.gameObject);
		yield break;
	}
}
