/*
 * Holds shared per-character data: the carried enemy count and the weightStep derived from it,
 * which indexes Character's tuning lists, mode flags, component and sound references, and the
 * checkpoint.
 */
using UnityEngine;

public class CharacterData : MonoBehaviour {

	public enum WeightStep {
		FREE = 0,
		LIGHT = 1,
		HEAVY = 2,
		OVERCHARGED = 3
	};

	public const int MAX_ENEMIES_NUMBER = 5;

	public float deathDelay = 1;
	private int enemiesNumber;
	public int EnemiesNumber {
		get {
			return enemiesNumber;
		}
		set {
			// Clamped to 0..5. Zero gives FREE, 1 to 4 give LIGHT, and 5 gives HEAVY; for example
			// 7 becomes 5 and HEAVY. After the clamp this setter never picks OVERCHARGED, so that
			// value only comes from setting weightStep directly.
			enemiesNumber = Mathf.Clamp(value, 0, MAX_ENEMIES_NUMBER);
			weightStep = (WeightStep)(enemiesNumber == 0 ? 0 :
			                          enemiesNumber < MAX_ENEMIES_NUMBER ? 1 :
			                          enemiesNumber == MAX_ENEMIES_NUMBER ? 2 :
			                          3);
		}
	}

	[Range(-1, 3)]
	public int					debugWeightStep;
	[HideInInspector]
	public WeightStep			weightStep;
	private	Vector3				checkPoint;

	// Control data.
	public bool					runnerMode;

	[HideInInspector]
	public bool					doingRodeo;
	public bool					bouncing;

	public GameObject renderer;
	public Character characterMovement;
	public CharacterAttack characterAttack;
	public CharacterController controller;

	//sounds
	public FmodEventAudioSource walkSound;
	public FmodEventAudioSource walkSoundHeavy;

	public FmodEventAudioSource
		impact, deathSound,
		jumpSound, doubleJumpSound,
		sendMissile, prepareMissile,
		attack, lightning,
		woodBreak;
	public FmodEventAudioSource
		fallShout,
		bigFall, getUp,
		hitByAlpha;

	public FmodEventAudioSource[] speechs;

	public GameObject luth;
	public GameObject guitar;
	
	public Vector3 Checkpoint {
		get {
			return checkPoint;
		}
		set {
			checkPoint = value;
		}
	}
}
