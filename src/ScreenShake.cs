/*
 * Displaces the transform each LateUpdate by a random offset inside a circle scaled by the shake
 * power, then decays that power. Every write goes through ShakePower, which clamps it between
 * constantShake and MaxShakePower.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour {

	[SerializeField] private float ratioReduction;
	[SerializeField] private float MaxShakePower;
	[SerializeField] private float shakeReduction;

	private float constantShake;

	private Transform mTransform;

	private float shakePower;

	void Awake(){
		mTransform = transform;
	}

	void LateUpdate(){
		if (ShakePower > 0){
			mTransform.position += (Vector3)(Random.insideUnitCircle * ShakePower);
			
			// With ratioReduction 0 the power falls by shakeReduction each frame; otherwise it
			// eases toward 0, but never below constantShake.
			if (ratioReduction == 0){
				ShakePower -= shakeReduction;
			} else {
				ShakePower = Mathf.Lerp(ShakePower, 0, ratioReduction);
			}
		}
	}

	public float GetShake(){
		return ShakePower;
	}

	public void AddShake(float power){
		ShakePower += power;
	}

	public void SetShake(float power){
		ShakePower = power;
	}

	public void SetConstantShake(float shake){
		constantShake = shake;
		// Reassigning reapplies the clamp with the new floor.
		ShakePower = ShakePower;
	}

	float ShakePower{
		get {return shakePower;}
		set {shakePower = value < constantShake ? constantShake : value > MaxShakePower ? MaxShakePower : value;}
	}
}
