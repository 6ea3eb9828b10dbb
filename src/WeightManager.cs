/*
 * Tracks how many enemies weigh on the player character, from 0 to 5 in data.EnemiesNumber, and
 * mirrors that count into the enemySpots objects and the animator's enemyNumber parameter. Adding
 * a sixth enemy, or taking damage while carrying none, goes through ProtoDie. ProtoDie then runs
 * either RespawnLikeAGod (god mode, respawn in place) or Die (checkpoint respawn). Gamepad rumble
 * starts when the count reaches 4 and is stopped wherever the count leaves 4 or the player dies.
 * Update maps keys and D-pad edges to AddEnemy and RemoveEnemy.
 */
using UnityEngine;
using System.Collections;
using XInputDotNetPure;

public class WeightManager : MonoBehaviour {

	public delegate void simpleDelegate();

	public event simpleDelegate DeathEvent;

	/// <summary>
	/// When set, ProtoDie respawns in place instead of running the checkpoint death sequence.
	/// </summary>
	public bool godMode;

	public ParticleSystem lightning;

	public GameObject rotolandObject;
	CharacterData data;
	Character character;
	public GameObject[] enemySpots;
	public GameObject enemyHand;
	[SerializeField]
	private GameObject enemyLostPrefab;

	[SerializeField]
	private float invincibleTime = 0.5f;

	/// <summary>
	/// While true, AddEnemy leaves the count unchanged, although the rumble check before it still
	/// runs.
	/// </summary>
	[HideInInspector]
	public bool weightInvincible;
	private int enemyNumberAnimParam;

	private Animator _animator;
	private int _animatorDeath;
	private int _animatorDeathOverweight;
	private int _animatorRespawn;
	private int _animatorRespawnIsShort;

	private float oldDpad = 0;
	private float dPad = 0;

	private bool invincible;

	private bool rumbling;
	private float vibration;

	private Transform mTransform;

	public bool Invincible { 
		get { 
			return invincible;
		}
	}

	private bool _damageInvincible;

	public bool DamageInvincible {
		get { 
			return _damageInvincible;
		}
		set {
			_damageInvincible = value;
		}
	}

	ScreenShake shake;

	void Awake()
	{
		mTransform = GetComponent<Transform> ();
		data = GetComponent<CharacterData> ();
		character = data.characterMovement;
		data.EnemiesNumber = 0;
		_animator = GetComponentInChildren<Animator>();
		_animatorDeath = Animator.StringToHash("death");
		_animatorDeathOverweight = Animator.StringToHash("overweight");
		_animatorRespawn = Animator.StringToHash("respawn");
		_animatorRespawnIsShort = Animator.StringToHash("shortCheckpoint");
		enemyNumberAnimParam = Animator.StringToHash("enemyNumber");

		shake = Camera.main.GetComponent<ScreenShake> ();
	}

	void Start () {
		data.EnemiesNumber = 0;
	}
	
	/// <summary>
	/// Runs until stopped by name. At 4 enemies it pauses 0.4 to 1.5 s and then pulses at 0.125 to
	/// 0.4 strength. At other counts it keeps a 0.08 base between stronger pulses.
	/// </summary>
	IEnumerator Rumble()
	{
		rumbling = true;
		while(true)
		{
			vibration = data.EnemiesNumber == 4 ? 0f : 0.08f;
			GamePad.SetVibration(PlayerIndex.One, vibration ,vibration);
			yield return new WaitForSeconds (data.EnemiesNumber == 4 ? Random.Range(.4f, 1.5f) : Random.Range (.13f, 0.4f ));
			vibration = data.EnemiesNumber == 4 ? Random.Range(0.25f, 0.4f) : Random.Range (.15f, 0.3f);
			GamePad.SetVibration(PlayerIndex.One, Random.Range(vibration / 2, vibration) ,Random.Range(vibration / 2, vibration));
			yield return new WaitForSeconds (Random.Range (.1f, 0.2f));
		}
	}
	public void AddEnemy ()
	{
		// This check runs before the increment, so a count of 3 becomes 4 with the rumble already
		// running.
		if (data.EnemiesNumber == 3 && !rumbling) {
			StartCoroutine ("Rumble");
			if (UnityEngine.Random.Range (0f, 1f) > 0.75f) {
				data.speechs [2].Play ();
			}
		}

		if(!weightInvincible)
		{
			if (data.EnemiesNumber < 5) {
				data.EnemiesNumber++;
				// The index is the new count minus one: going from 2 to 3 enemies activates
				// enemySpots[2], so at least five spots are needed.
				enemySpots [data.EnemiesNumber - 1].SetActive (true);
				_animator.SetInteger (enemyNumberAnimParam, data.EnemiesNumber);

			} else {
				rumbling = false;
				StopCoroutine ("Rumble");
				GamePad.SetVibration(PlayerIndex.One, 0 ,0);
				ProtoDie (true);
			}
		}
	}
	
	/// <summary>
	/// Returns true only if an enemy was actually removed; with damage at zero enemies the
	/// character dies instead.
	/// </summary>
	public bool RemoveEnemy (bool damage)
	{
		// Leaving 4 enemies ends the rumble; this check runs before the count changes.
		if (data.EnemiesNumber == 4) {
			rumbling = false;
			StopCoroutine ("Rumble");
			GamePad.SetVibration(PlayerIndex.One, 0 ,0);
		}	
		
		if (data.EnemiesNumber > 0) {

			if (damage) {
				data.hitByAlpha.Play ();
				data.impact.Play();
				sendEnemyAway (Vector3.zero);
			}

			data.EnemiesNumber--;

			// After the decrement the count equals the index of the top spot: going from 3 to 2
			// hides enemySpots[2].
			enemySpots [data.EnemiesNumber].SetActive (false);

			_animator.SetInteger (enemyNumberAnimParam, data.EnemiesNumber);

			return true;
		}
		else if(damage)
		{
			ProtoDie(false);
		}
		return false;
	}

	/// <summary>
	/// The surpoid flag selects the overweight death animation in Die and is ignored in god mode.
	/// </summary>
	public void ProtoDie(bool surpoid){
		Camera.main.GetComponent<ScreenShake> ().SetShake(0.0f);
		rumbling = false;
		StopCoroutine ("Rumble");
		if(godMode){
			StartCoroutine (RespawnLikeAGod());
		}
		else
		{
			StartCoroutine(Die(surpoid));
		}
	}

	/// <summary>
	/// Keeps the character in place: it hides the renderer for one deathDelay, clears all enemies
	/// and restores control. It then stays damage-invincible for another 2 × deathDelay.
	/// </summary>
	IEnumerator RespawnLikeAGod(){
		if (DeathEvent != null) {
			DeathEvent.Invoke();
		}

		var cam = Camera.main.GetComponent<CameraBehaviour>();
		cam.cameraMoving = false;
		
		GamePad.SetVibration(PlayerIndex.One, 0f ,0f);

		_animator.SetBool(_animatorDeath, true);
		data.deathSound.Play();
		CharacterData cd = GetComponent<CharacterData>();
		data.characterAttack.enabled = false;
		GetComponent <GuitarAttack>().enabled = false;
		data.characterMovement.canMove = false;
		data.characterMovement.canAirMove = false;
		_damageInvincible = true;
		
		yield return null;
		
		yield return new WaitForSeconds(data.deathDelay);
		data.renderer.SetActive (false);
		yield return new WaitForSeconds(data.deathDelay);
		data.renderer.SetActive (true);
		
		_animator.ResetTrigger(_animatorRespawn);
		_animator.SetBool(_animatorDeath, false);

		GamePad.SetVibration(PlayerIndex.One, 0f ,0f);
		lightning.Play ();
		cd.EnemiesNumber = 0;
		for (int i = 0 ; i < enemySpots.Length;i++) {
			enemySpots[i].SetActive(false);
		}
		


		cam.cameraMoving = true;
		GetComponent <GuitarAttack>().enabled = true;
		data.characterAttack.enabled = true;
		data.characterMovement.enabled = true;
		data.characterMovement.canMove = true;
		data.characterMovement.canAirMove = true;

		
		yield return new WaitForSeconds(data.deathDelay * 2);
		_damageInvincible = false;
	}

	IEnumerator Die (bool surpoid) {

		// The doors are collected before the first yield and reset later, after the death delay.
		DeathDoor[] deathDoors = FindObjectsOfType<DeathDoor>();


		if (DeathEvent != null) {
			DeathEvent.Invoke();
		}


		var cam = Camera.main.GetComponent<CameraBehaviour>();
		cam.cameraMoving = false;

		GamePad.SetVibration(PlayerIndex.One, 0f ,0f);
		
		data.deathSound.Play();
		if(!surpoid)
		{
			_animator.SetBool(_animatorDeath, true);
		}
		else
		{
			_animator.SetBool(_animatorDeathOverweight, true);
		}

		CharacterData cd = GetComponent<CharacterData>();
		data.characterAttack.enabled = false;
		data.characterMovement.canMove = false;
		data.characterMovement.canAirMove = false;

		
		yield return null;
		

		yield return new WaitForSeconds(data.deathDelay);

		GamePad.SetVibration(PlayerIndex.One, 0f ,0f);
		
		bool shortRespawn = false;
		// The first death always plays the full respawn (3 s). Later deaths choose the short one
		// (1.15 s) with 70% chance.
		if (!alreadySeenFullRespawn) {
			alreadySeenFullRespawn = true;
		} else if (UnityEngine.Random.Range (0f, 1f) <= 0.7f)
		{
			shortRespawn = true;
		}
		_animator.SetBool(_animatorRespawnIsShort, shortRespawn);
		_animator.SetTrigger(_animatorRespawn);
		EnemyManager.Instance.KillAll();
		foreach (DeathDoor door in deathDoors)
			door.Reset();

		if(!surpoid)
		{
			_animator.SetBool(_animatorDeath, false);
		}
		else
		{
			_animator.SetBool(_animatorDeathOverweight, false);
		}
		cd.EnemiesNumber = 0;
		for (int i = 0 ; i < enemySpots.Length;i++) {
			enemySpots[i].SetActive(false);
		}


		// The character is moved to the checkpoint before the camera is reset, so the camera
		// follows the new position.
		transform.position = cd.Checkpoint;

		cam.cameraMoving = true;
		cam.Reset(GetComponent<Transform>());

		// Control is returned only after the respawn animation time for the chosen variant.
		if (shortRespawn) {
			yield return new WaitForSeconds(1.15f);
		} else {
			yield return new WaitForSeconds(3f);
		}
		_animator.ResetTrigger(_animatorRespawn);
		data.characterAttack.enabled = true;
		data.characterMovement.enabled = true;
		data.characterMovement.canMove = true;
		data.characterMovement.canAirMove = true;


	}

	bool alreadySeenFullRespawn;

	public void Update()
	{
		// The D-pad acts on the edge only: it fires once when dPad becomes 1 from zero or below,
		// not every frame it is held.
		if(Input.GetKeyDown(KeyCode.PageUp) || dPad == 1 && oldDpad <= 0)
		{
			AddEnemy();
		}
		if(Input.GetKeyDown(KeyCode.PageDown) || dPad == -1 && oldDpad >= 0)
		{
			RemoveEnemy(true);
		}
		oldDpad = dPad;

		if(Input.GetKeyDown(KeyCode.T))
		{
			SubtitleManager.instance.AddSubtitle("Language_Menu_Label");
			SubtitleManager.instance.AddSubtitle("Language");
		}
	}


	public void sendEnemyAway(Vector3 direction)
	{
		// The direction argument is not applied; the lost-enemy prefab only appears at the
		// character's position.
		GameObject enemy = Instantiate (enemyLostPrefab) as GameObject;

		enemy.transform.position = transform.position;
	}


	public void Damage(AlphaEnemy enemy)
	{
		// Side is -1 when the enemy is to the right of the character, else 1.
		var side = (enemy.GetComponent<Transform>().position.x > GetComponent<Transform>().position.x) ? -1 : 1;

		// The knockback plays only while carrying enemies; at zero, RemoveEnemy(true) below kills
		// the character.
		if(data.EnemiesNumber > 0)
		{
			StartCoroutine (character.Damaged (side));
		}
		shake.AddShake (0.8f);
		RemoveEnemy (true);
	}
	
	IEnumerator InvincibleFeedBack()
	{

		yield break;
	}

	/// <summary>
	/// Only toggles the held-enemy visual; launching and cancelling both hide it the same way.
	/// </summary>
	public void AddEnemyToHand()
	{
		enemyHand.SetActive (true);
	}

	public void LaunchedHandEnemy()
	{
		enemyHand.SetActive (false);
	}

	public void CanceledHandEnemy()
	{
		enemyHand.SetActive (false);
	}





}
