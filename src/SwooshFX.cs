/*
 * Start zeroes the shader float "_play" on this renderer's material. Each DoSwoosh coroutine waits
 * for the delay, raises the value by speed per second until it reaches 1, then resets it to 0.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class SwooshFX : MonoBehaviour 
{
	[SerializeField]	private float		speed;
	[SerializeField]	private float		delay;
	private Material	_material;
	private int			swooshID;
	
	private void	Start()
	{
		_material = GetComponent<Renderer>().material;
		swooshID = Shader.PropertyToID("_play");
		_material.SetFloat(swooshID, 0.0f);
	}
	
	public IEnumerator DoSwoosh()
	{
		yield return new WaitForSeconds(delay);
		float swoochLevel = _material.GetFloat(swooshID);
		
		while (swoochLevel < 1.0f)
		{
			// There is no clamp, so the last frame can set more than 1, for example 0.95 plus 0.1
			// gives 1.05, before the reset.
			swoochLevel += speed * Time.deltaTime;
			_material.SetFloat(swooshID, swoochLevel);
			yield return null;
		}
		swoochLevel = 0.0f;
		_material.SetFloat(swooshID, swoochLevel);
		yield break;
	}
}
